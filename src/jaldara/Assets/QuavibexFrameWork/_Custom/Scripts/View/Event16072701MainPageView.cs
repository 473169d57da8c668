/*
 * Main page of the event. Loading waits for an RPC that returns the event state, stores it in
 * m_info, then wires the buttons and builds the page. SetUp fills the scroll list with one goal
 * row per mission and sets the reward gauge and the three reward icons from m_info. Clicking a
 * reward icon records its rank, requests the reward over RPC and opens Event16072701PrizeView as a
 * modal. Closing that view triggers a new fetch and another SetUp, so the page shows the claim.
 */
using Quavibex.Commands;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Quavibex
{
    /// <summary>
    /// 祭事メインページ
    /// </summary>
    public class Event16072701MainPageView : ViewBase
    {
        public class Context : ViewContext
        {
            public Context() { }
        }

        /// <summary>
        /// 透明ボタン
        /// </summary>
        [SerializeField]
        Button toumyouButton;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        Button closeButton;

        /// <summary>
        /// Prefab：STG目標のプレハブ
        /// </summary>
        [SerializeField]
        Event16072701GoalSet setPrefab;

        /// <summary>
        /// 報酬ゲージ
        /// </summary>
        [SerializeField]
        Event16072701PrizeGage prizeGage;

        /// <summary>
        /// 祭事報酬梅
        /// </summary>
        [SerializeField]
        Event16072701PrizeIcon prizeIcon1;

        /// <summary>
        /// 祭事報酬竹
        /// </summary>
        [SerializeField]
        Event16072701PrizeIcon prizeIcon2;

        /// <summary>
        /// 祭事報酬松
        /// </summary>
        [SerializeField]
        Event16072701PrizeIcon prizeIcon3;

        /// <summary>
        /// スコイールリスト
        /// </summary>
        [SerializeField]
        ScrollPager scrollPager;

        [SerializeField]
        UILWFPlayer kaakunLwf;

        /// <summary>
        /// ホームボタン
        /// </summary>
        [SerializeField]
        HomeButtonSub homeButton;

        /// <summary>
        /// 祭事情報
        /// </summary>
        Quavibex.Models.Event16072701 m_info;

        /// <summary>
        /// 報酬インリーズドコンテナ
        /// </summary>
        Event16072701PrizeIcon[] m_iconList;

        /// <summary>
        /// 押された報酬
        /// </summary>
        int m_selectPrizeRank;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // 祭事情報取得通信
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // CallWait suspends this coroutine until the response is filled, so m_info exists
            // before Initialized calls SetUp.
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Event16072701.Get(), responce);
            OnRpcGet(responce.result);
            Initialized();
        }

        /// <summary>
        /// 祭事情報のJson結果
        /// </summary>
        /// <param name="result"></param>
        void OnRpcGet(JsonObject result)
        {
            var dictionary = result.dictionary;
            // Each fetch replaces m_info with a new model built from the response dictionary.
            m_info = new Quavibex.Models.Event16072701(dictionary);
        }

        /// <summary>
        /// 報酬受け取り結果
        /// </summary>
        /// <param name="result"></param>
        void OnRpcGetPrize(JsonObject result)
        {
            var dictionary = result.dictionary;
            Quavibex.Models.Event16072701GetPrize missionInfo = new Quavibex.Models.Event16072701GetPrize(dictionary);
            // 画面OPEN
            Event16072701PrizeView.Context context = new Event16072701PrizeView.Context();
            context.missionInfo = missionInfo;
            context.closeWindow = OnClosePrizeView;
            // The rank comes from m_selectPrizeRank, which OnPrizeButton sets before the request,
            // and it chooses the title the prize view shows.
            context.prizeRank = m_selectPrizeRank;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 報酬受け取り画面が閉じられて帰ってきた
        /// </summary>
        void OnClosePrizeView()
        {
            // もう一度普通に通信して画面を作り直す
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // Uses the callback form of Call rather than a coroutine and reruns only OnRpcGet and
            // SetUp; Initialized is not repeated, so the button subscriptions are not added twice.
            rpc.Call(Event16072701.Get(), result =>
            {
                OnRpcGet(result);
                SetUp();
            });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialized()
        {
            //kaakun
            kaakunLwf.Load();

            // ホームボタン
            homeButton.Setup();

            // 報酬リストを作る
            m_iconList = new Event16072701PrizeIcon[3] {
                prizeIcon1, prizeIcon2, prizeIcon3 };
            // All three icons share OnPrizeButton; each reports its own rank, which SetUp assigns.
            for (int i = 0; i < m_iconList.Length; i++)
            {
                m_iconList[i].SetEventClick(OnPrizeButton);
            }


            // 内容の作成
            SetUp();



            // 透明ボタン
            toumyouButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnToumyouCloseButton();
            } );

            // 閉じるボタン
            closeButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnClickCloseButton();
            } );

            // ホーム
            homeButton.onClickEvent += OnHomeButtonClick;
        }


        /// <summary>
        /// 画面更新して情報を受け取るごとに見た目を変える
        /// </summary>
        void SetUp()
        {
            // 目標のリストを作る
            scrollPager.AllChildDestroy();
            // The list has just been cleared, so repeated SetUp calls do not stack rows; a missing
            // mission or missionList leaves it empty.
            if (m_info.mission != null && m_info.mission.missionList != null)
            {
                foreach (var missionInfo in m_info.mission.missionList)
                {
                    var pieceObject = Instantiate(setPrefab);
                    scrollPager.SetChild(pieceObject.gameObject);
                    pieceObject.SetupInfo(missionInfo);
                }
            }

            // ゲージを作る
            prizeGage.SetValue(m_info.missionCompleteCount);
            // The gauge set just above uses 1 minus completions over 12, e.g. 6 completions gives
            // 0.5; with no prize data the icons keep their previous state.
            if (m_info.prize != null && m_info.prize.prizeList != null)
            {
                int i = 0;
                foreach (var prizeInfo in m_info.prize.prizeList)
                {
                    bool enableRecieve = false;
                    // Reward i unlocks at 4 + 4i completed missions, i.e. 4, 8 and 12 for ranks 1
                    // to 3; with 9 completions the first two can be received and the third cannot.
                    if (4 + i * 4 <= m_info.missionCompleteCount)
                    {
                        // 受け取れる
                        enableRecieve = true;
                    }
                    // The rank is the 1-based position; prizeList may hold at most three entries,
                    // one for each icon in m_iconList.
                    m_iconList[i].SetupInfo(prizeInfo, enableRecieve, i + 1);
                    i++;
                }
            }
        }

        /// <summary>
        /// 透明ボタン押下
        /// </summary>
        void OnToumyouCloseButton()
        {
            // Opens the event description screen as a modal over this page.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16072701DescriptionView.Context());
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        void OnClickCloseButton()
        {
            RemoveSelf();
        }

        /// <summary>
        /// ホームページボタン押下
        /// </summary>
        void OnHomeButtonClick()
        {
            // The home button closes this page the same way the close button does.
            RemoveSelf();
        }

        /// <summary>
        /// 報酬受け取りボタンが押された
        /// </summary>
        void OnPrizeButton(int prizeRank)
        {
            // Stored so that OnRpcGetPrize, which runs later in the RPC callback, can pass the
            // rank to the prize view.
            m_selectPrizeRank = prizeRank;
            //通信
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Event16072701.GetPrize(prizeRank), result =>
            {
                OnRpcGetPrize(result);
            });
        }
    }
}
