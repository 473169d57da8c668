/*
 * Screen where the player picks a deck for a lore stage and starts it. OnViewDidLoad loads the
 * QuestTitles bundle, reads the LoreStage and flags from its Context, and gives DeckSelectCommon
 * the close, start and deck-change callbacks; each deck change runs CheckButton and SetCards.
 * CheckButton decides from the chosen deck whether start is enabled and which warning to show.
 * Start checks the user's box limits, plays the leader's voice and sends the CardEnter request.
 * The response becomes a QuestShared, and the view changes to TalkView once the voice has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class DeckSelectLoreView : ViewBase
    {
        [SerializeField] private DeckSelectCommon deckSelectCommon;
        [SerializeField] private DeckSelect3D deckSelect3D;
        [SerializeField] private DeckSelectCardList deckSelectCardList;
        [SerializeField] private SkipStoryButton skipStoryButton;
        [SerializeField] private DeckSelectLore deckLore;

        private Quavibex.Models.LoreStage questData;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // AssetBundleロード
            var aseetService = SingletonComponent<AssetBundleService>.Instance;

            // Waits for the QuestTitles bundle before the rest of setup runs.
            using (CoroutineUnifier unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
            {
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles"));
                yield return unifier.Wait();
            }

            // get引数
            context = viewLoadEvent.GetContext<Context>();
            questData = context.data;

            //前回?択部隊(陛盾から追浬されたら??択部頭っぽが??択した?栽に為る
            int deckIndex = 0;
            // The deck index comes from the shared quest state when one is passed in, otherwise
            // from the saved SelectKeyDeckSelectTab value.
            QuestShared shared = context.shared;
            if (shared != null)
            {
                deckIndex = shared.SelectDeckIndex;
            }
            else
            {
                deckIndex = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyDeckSelectTab");
            }
            //共通訌嶄
            yield return deckSelectCommon.Setup(SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetStageTitleIconPath(long.Parse(questData.questId)), BundleCacheLevel.MIN)
                , deckIndex, context.isRetry
                , OnClickCloseButton
                , OnClickStartButton
                , index =>
                {
                    // On each deck change the start checks run before the card list is rebuilt.
                    CheckButton();
                    SetCards(index);
                });
            deckSelectCommon.TooltipShower.SetViewTutorial(false);
            //skip譜寿垂
            skipStoryButton.Setup(shared, questData != null ? questData.isNew : false);
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // デッキボタンの購爺
            deckSelectCommon.SetDeckButton();
        }

        /// <summary>
        /// 部頭にも?時設協する梓報禰指
        /// </summary>
        /// <param name="deckIndex"></param>
        private void SetCards(int deckIndex)
        {
            // カードを梓観
            deckSelectCardList.DestroyCard();

            //カード設協
            deckSelectCardList.Setup(deckSelectCommon.SelectDeck);

            //英傑伝承受けっ拶
            deckLore.Setup(questData);
        }

        /// <summary>
        /// APIRequest
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.LoreEnter:
                    // param must hold the quest id as long, the deck index as int and the skip
                    // flag as bool, in the order OnClickStartButton adds them, or these casts
                    // throw.
                    yield return rpc.CallWait(Commands.Quest.CardEnter((long)param[0], (int)param[1], (bool)param[2]), response);
                    break;

                default: break;
            }
            // A null result stops here, so no transition happens and the view stays on screen.
            if (response.result != null)
            {
                // Json化
                AnalysisJson(response.result, type);
            }
        }

        /// <summary>
        /// Json解析
        /// </summary>
        /// <param name="json"></param>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                // EnterLore runs as its own coroutine, so CallRequest finishes without waiting for
                // the transition.
                case eRequestType.LoreEnter: StartCoroutine(EnterLore(jsonObj)); break;
                default: break;
            }
        }

        /// <summary>
        /// 英傑伝承突擊砦遷卿処燕
        /// </summary>
        /// <returns></returns>
        private IEnumerator EnterLore(JsonObject json)
        {
            //英傑伝承視竃スキップ譜寿奨鴫を譜寿
            var talkViewContext = new TalkView.Context(new QuestShared((JsonDictionary)json, skipStoryButton.IsSkip, deckSelectCommon.SelectDeckIndex, null)
            {
                QuestTitle = questData.questName,
                QuestType = questData.questType

            }, null, false);

            // The context built above carries the response, the skip choice and the deck index
            // into TalkView. The transition waits for the leader voice started on the start click,
            // stops that channel, calls Stop, and only then changes view.
            yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);

            SingletonComponent<SoundService>.Instance.StopVoice(SoundService.AudioSourceChannel.VOICE_01);
            SingletonComponent<SoundService>.Instance.Stop(string.Empty, 1.0f);

            // シーン優嗤?
            SingletonComponent<ViewService>.Instance.ChangeView(talkViewContext);
        }

        /// <summary>
        /// 部頭拒説を於えてるか?
        /// </summary>
        private void CheckButton()
        {
            bool isHaveNG = false;

            bool isSoul = false;
            bool isExpedition = false;
            bool isOniwaban = false;
            bool isHosptal = false;
            bool isAssign = false;
            bool isOverLevelLimit = false;
            bool isLoreCard = false;

            long totalLevel = 0;

            Deck deck = deckSelectCommon.SelectDeck;
            // A missing deck or a deck with no cards sets isHaveNG and skips the per-card scan, so
            // none of the other flags can be set.
            if (deck == null)
            {
				isHaveNG = true;
            }
            else if (deck.cards.Count <= 0)
			{
				isHaveNG = true;
			}
			else
			{
				deck.cards.ForEach(i =>
                {
                    if (!isSoul && i.soul <= 0)
                    {
                        isSoul = true;
                    }
                    // isLoreCard is set when any card's cardId equals the stage's loreCardId,
                    // which is parsed again for each card.
                    if (!isLoreCard && i.cardId == long.Parse(questData.loreCardId))
                    {
                        isLoreCard = true;
                    }

                    long location = i.location;
                    // Only locations 2 to 7 raise a flag: 2 and 3 set isAssign, 4 and 5
                    // isOniwaban, 6 isHosptal and 7 isExpedition. Any other location is ignored.
                    if(2 <= location && location <= 7) {
                        switch(location - 2) {
                        case 1:
                            isAssign = true;
                            break;
                        case 0:
                            isAssign = true;
                            break;
                        case 3:
                            isOniwaban = true;
                            break;
                        case 2:
                            isOniwaban = true;
                            break;
                        case 4:
                            isHosptal = true;
                            break;
                        case 5:
                            isExpedition = true;
                            break;
                        }
                    }
                    totalLevel += i.level;
                });
			}

            var warningText = string.Empty;
            var resultIsNG = false;

            // Expedition is checked first and also drives the 3D display. Each later check runs
            // only while resultIsNG is false, so the first failure in the order expedition, empty
            // deck, missing lore card, soul, hospital, assignment, oniwaban supplies the message.
            // Example: a deck without the lore card that has a card at location 6 shows only the
            // lore-card warning.
            if (isExpedition)
            {
                warningText = "遠征中の部隊です！";
                resultIsNG = true;

                deckSelect3D.SetExpedition(true);
            }
            else
            {
                deckSelect3D.SetExpedition(false);
            }

            // 部M一人も編成されていない栽鬼
            if (isHaveNG && !resultIsNG)
            {
                warningText = "部隊に誰も編成されていません！";
                resultIsNG = true;
            }
            if (!isLoreCard && !resultIsNG)
            {
                warningText = "英傑伝承に必要な英傑が編成されていません！";
                resultIsNG = true;
            }

            // 極J氏に魂が残っていない栽鬼
            if (isSoul && !resultIsNG)
            {
                warningText = "魂が残っていない英傑が含まれています！";
                resultIsNG = true;
            }
            // 膣極J氏に損盾心?
            if (isHosptal && !resultIsNG)
            {
                warningText = "廟室に入っている英傑が含まれています！";
                resultIsNG = true;
            }
            // 姥設協中の極J氏
            if (isAssign && !resultIsNG)
            {
                warningText = "施設配属中の英傑が含まれています！";
                resultIsNG = true;
            }
            // 姥お脇埖駒の極J氏
            if (isOniwaban && !resultIsNG)
            {
                warningText = "お庭番配属中の英傑が含まれています！";
                resultIsNG = true;
            }
            

            Text warningTextScript = deckSelectCommon.WarningText;

            // A failing deck shows its message in red, and a passing deck gets the ready message
            // in white.
            if (resultIsNG)
            {
                warningTextScript.color = Color.red;
                warningTextScript.text = warningText;
            }
            else if (isOverLevelLimit)
            {
                warningTextScript.color = Color.red;
                warningText = "制限レベルを超えています！";
                warningTextScript.text = warningText;
            }
            else
            {
                warningTextScript.color = Color.white;
                warningText = "出撃の準備ができています！";
                warningTextScript.text = warningText;
            }

            // The start button and the panel icons both follow the same result.
            deckSelectCommon.StartButton.ChangeActive(!resultIsNG);
            deckSelectCommon.PanelIconManager.SetPanel(resultIsNG);
        }

        /// <summary>
        /// 晩軒の?
        /// </summary>
        private void OnClickStartButton()
        {
            //積重狼?羞かめに黍劔のシリアルチェック(弓オブジェクトおかしくて繕件数が柴歌動いてしまうよ
            var userStatus = SingletonComponent<UserService>.Instance.status;
            // Any over-full item box opens the LimitItem dialog, and any over-full equipment box
            // opens the LimitEquipment dialog. In both cases the request is not sent.
            if( userStatus.isOverMaterialBox || userStatus.isOverSupplyBox || userStatus.isOverFurnitureBox || userStatus.isOverBoosterBox ) {
                // ダイアログ賦栽
                var errDialogContext = new DeckErrorDialog.Context();
                errDialogContext.onCloseEvent += OnErrorCloseClick;
                errDialogContext.dialogType = DeckErrorDialog.eDialogType.LimitItem;
                SingletonComponent<ViewService>.Instance.AddView(errDialogContext);
                return;
            }
            if( userStatus.isOverArmorBox || userStatus.isOverWeaponBox || userStatus.isOverAccessoryBox ) {
                // ダイアログ賦栽
                var errDialogContext = new DeckErrorDialog.Context();
                errDialogContext.onCloseEvent += OnErrorCloseClick;
                errDialogContext.dialogType = DeckErrorDialog.eDialogType.LimitEquipment;
                SingletonComponent<ViewService>.Instance.AddView(errDialogContext);
                return;
            }



            // These three values must be added in the order CallRequest's casts expect.
            ArrayList param = new ArrayList();
            long questId = long.Parse(questData.questId);
            int selectDeckIndex = deckSelectCommon.SelectDeckIndex;
            bool skip = skipStoryButton.IsSkip;
            param.Add(questId);
            param.Add(selectDeckIndex);
            param.Add(skip);

            // 羞かめに璽筏圻?
            Quavibex.Models.Card leader = deckSelectCommon.SelectDeck.cards.Find(i =>
            {
                // Finds the first card flagged as leader. Its cardId picks the voice, and a retry
                // context plays a different voice id.
                bool _true = true;
                return i.leader == _true;
            });
            // 璽筏圻翌ボタン
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(leader.cardId, context.isRetry ? 10100006L : 10090001L);

            StartCoroutine(CallRequest(eRequestType.LoreEnter, param));
        }

        /// <summary>
        /// 謬じるボタン
        /// </summary>
        private void OnClickCloseButton()
        {
            // The view removes itself first, then falls back to a new QuestView when the context
            // has no onCloseEvent.
            RemoveSelf();
            if(context.onCloseEvent != null){
                context.onCloseEvent();
            } else {
                SingletonComponent<ViewService>.Instance.ChangeView(
                    new QuestView.Context(), null);
            }
        }

        /// <summary>
        /// スキップボタン
        /// </summary>
        /// <param name="isButton"></param>
        private void OnClickSkipButton(bool isButton)
        {
            // Stores the choice as 1 or 0 under SelectKeyDeckSelectSkip.
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyDeckSelectSkip", isButton ? 1 : 0);
        }

        private void OnJewelMaxJewelWarningConfirmClick()
        {
        }

        private void OnFullRecoveryWarningConfirmClick()
        {
        }

        private void OnErrorCloseClick()
        {
        }

        /// <summary>
        /// Filled by whoever opens the view. data is the lore stage, isRetry goes to
        /// DeckSelectCommon and chooses the leader voice, and shared, when present, supplies the
        /// deck index and is handed to the skip button.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public LoreStage data;
            public bool isRetry;
            public QuestShared shared;
        }

        public delegate void OnCloseEvent();

        private enum eRequestType { GetDeckAll, LoreEnter }
    }
}
