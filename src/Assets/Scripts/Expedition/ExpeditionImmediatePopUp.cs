using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

namespace Quavibex
{
    // 即時帰還ポップアップ
	public class ExpeditionImmediatePopUp : ViewBase 
    {
        // 2種類のAPI
        private enum eRequestType 
        {
            GetNeedMqgic,
            Skip
        }

        public delegate void OnClickCloseEvent();
        public delegate void OnClickImmediateEvent(Models.QuestExpedition questExpedition);

        public class Context : ViewContext
        {
            public OnClickImmediateEvent onClickImmediateEvent;
            public OnClickCloseEvent onClickCloseEvent;
            
            public Models.QuestExpedition.Status status = null;
            public Models.QuestExpedition questExpedition = null;
        }

        [SerializeField]
        private Button immediateButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Text areaText;
        [SerializeField]
        private Text needText;
        [SerializeField]
        private Text beforeText;
        [SerializeField]
        private Text afterText;

        // 帰還演出
        [SerializeField]
        private UILWFPlayer arrowLwf;

        // 必要魔力保存
        private int needMagic = 0;

        private Models.QuestExpedition.Status status;
        private Models.QuestExpedition questExpedition;

        private Context context;

        /// <summary>
        /// ビュー読み込み完了時に呼び出されます。非同期処理のタイミングを得るようことも可能です。
        /// </summary>
        /// <returns>Coroutine</returns>
        /// <param name="viewLoadEvent">イベントパラメータ</param>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The view context must be this Context with status and questExpedition set. Both are
            // dereferenced when the requests are built and parsed.
            context = viewLoadEvent.GetContext<Context>();
            status = context.status;
            questExpedition = context.questExpedition;

            // The buttons are wired before the estimate arrives. Whether the immediate button is
            // enabled is decided only in Setup.
            immediateButton.OnClickAsObservable().Subscribe(_ => OnSkipClick());
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
            
            arrowLwf.Load(null);

            // Setup reads needMagic, so the estimate must finish first. If the call returns no
            // result, needMagic stays 0 and any magic balance passes the check.
            yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));

            // 表示する情報の入力
            Setup();
		}

        /// <summary>
        /// 魔力の表示＆スキップ可能の判定
        /// </summary>
        private void Setup()
        {
            // 所持魔力の取得
            Models.UserResource userResource = SingletonComponent<UserService>.Instance.resource;

            // 必要魔力の表示
            needText.text = needMagic.ToString();

            // 所持魔力の表示
            beforeText.text = string.Format("{0}(<color=red>-{1}</color>)",userResource.magic.ToString(),needMagic.ToString());

            // 所持魔力の判定と表示
            if(userResource.magic >= needMagic)
            {
                // With enough magic, show the balance left after paying: 120 held and 30 needed
                // shows 90.
                afterText.color = Color.yellow;
                afterText.text = (userResource.magic - needMagic).ToString();
                immediateButton.interactable = true;
            }
            else
            {
                // When magic is short, the skip is disabled but the buy button stays usable.
                // Closing the buy view re-runs Setup with the new balance against the same
                // estimate.
                afterText.color = Color.red;
                afterText.text = "不足しています";
                immediateButton.interactable = false;
            }

            // 名前
            areaText.text = status.expeditionName;
        }

        /// <summary>
        /// APIコール
        /// </summary>
        /// <returns>Coroutine</returns>
        /// <param name="type">API種類</param>
        /// <param name="param">パラメータリスト</param>
        private IEnumerator CallRequest(eRequestType type,ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            switch(type)
            {
            case eRequestType.GetNeedMqgic:
                yield return rpc.CallWait(Commands.Facility.EstimateSkipMagic(7, (int)status.restTime), response);
                break;

            case eRequestType.Skip:
                // The skip sends the needMagic estimated earlier. expeditionId must be a numeric
                // string, because long.Parse throws otherwise.
                yield return rpc.CallWait(Commands.Expedition.SkipWait(long.Parse(status.expeditionId),
                                                                       needMagic),
                                                                       response);
                break;
            }

            // With no result nothing further happens. On a skip the popup stays open and neither
            // callback fires.
            if(response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        /// <summary>
        /// Json解析
        /// </summary>
        /// <param name="jsonObj">Jsonデータ</param>
        /// <param name="type">API種類</param>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch(type)
            {
            case eRequestType.GetNeedMqgic:
                // A missing need_magic reads as 0.
                needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                break;

            case eRequestType.Skip:
                JsonDictionary jsonDic = jsonObj.dictionary;
                int estimate = (int)jsonDic.GetValue("estimate_magic", 0L);
                int consume = (int)jsonDic.GetValue("consume_magic", 0L);

                // 派遣状態を取得
                JsonObject statusListObj = jsonDic.GetObject("status");
                // The status list is updated before the magic comparison, so both outcomes leave
                // questExpedition current.
                questExpedition.UpdateStatusList(statusListObj.collection);

                // 消費魔力の比較
                if(estimate != consume)
                {
                    string warningMessage = jsonDic.GetValue("message",string.Empty);

                    // ポップアップ呼び出し
                    var popupContext = new ChangeNeedMagicWarningPopUp.Context();
                    popupContext.onClickConfirmEvent += OnWarningCloseClick;
                    popupContext.beforeText = estimate;
                    popupContext.afterText = consume;
                    popupContext.message = warningMessage;
                    SingletonComponent<ViewService>.Instance.AddModalView(popupContext);
                }
                else
                {
                    // Local notifications are set from the freshly updated status.
                    Models.QuestExpedition.LocalNotificationExpeditions(questExpedition.status);

                    // 削除
                    RemoveSelf();

                    // 終了
                    if(context.onClickImmediateEvent != null)
                    {
                        context.onClickImmediateEvent(questExpedition);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// 魔力購入
        /// </summary>
        private void OnBuyClick()
        {
            // This local context shadows the field, so the field's callbacks are not touched here.
            var context = new MagicView.Context();
            context.onCloseEvent += OnBuyCloseClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 即時帰還
        /// </summary>
        private void OnSkipClick()
        {
            StartCoroutine(CallRequest(eRequestType.Skip));
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        private void OnCloseClick()
        {
            // 削除
            RemoveSelf();

            // 終了
            if(context.onClickCloseEvent != null)
            {
                context.onClickCloseEvent();
            }
        }

        /// <summary>
        /// 魔力購入画面を閉じた時
        /// </summary>
        private void OnBuyCloseClick()
        {
            // 再取得
            Setup();
        }

        /// <summary>
        /// 魔力の差分確認ウィンドウを閉じる
        /// </summary>
        private void OnWarningCloseClick()
        {
            // 削除
            RemoveSelf();
            
            // This is the same completion as an equal-cost skip, reached after the warning is
            // confirmed. LocalNotificationExpeditions is not called on this path.
            if(context.onClickImmediateEvent != null)
            {
                context.onClickImmediateEvent(questExpedition);
            }
        }
	}
}
