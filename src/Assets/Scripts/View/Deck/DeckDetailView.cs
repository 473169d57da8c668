/*
 * Screen for one deck with three tabs: choosing its strategy, choosing its leader and listing each
 * card's special skill. On load it fetches the deck's cards, current strategy id and leader slot
 * over RPC, then the player's strategies, keeping only the owned ones. Initialize builds the tabs
 * only after both calls succeed, so every later method may assume cards and strategies are set.
 * Strategy and leader changes go to the server one click at a time and, on success, set isDirty.
 * The close button hands that flag to the caller's callback before the view removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
    public class DeckDetailView : ViewBase
    {
        /// <summary>
        /// Supplied by whoever opens the view: which deck to show and what to call with the dirty
        /// flag on close.
        /// </summary>
        public class Context : ViewContext
        {
            public int deckIndex;
            //view終了時のコールバック
            public System.Action<bool> callback;
        }

        //表示するPopUp状態
        private enum PopupStatus
        {
            ChangeStrategy,
            ChangeLeader,
            ShowSpecialSkills
        }

        //表示する部隊情報
        private int deckIndex;

        //選択されている戦術
        private int selectedStrategyId;

        //部隊長になっているカードのslot
        private long leaderSlot;

        //表示するPopUpの状態
        private PopupStatus popupStatus;

        //部隊に登録されているカード群の情報
        private JsonCollection cards = null;

        //持っている戦術の情報
        private List<Strategy> strategies = null;

        //部隊リーダー変更画面で表示しているカード群のButtonコンポーネント
        private Dictionary<long, Button> cardIcons = new Dictionary<long, Button>();

        //戦術ボタンの一覧
        private List<StrategySetButton> m_buttonList = new List<StrategySetButton>();

        //戦術の画面遷移のための変数
        [SerializeField]
        private GameObject strategyView = null;
        [SerializeField]
        private GameObject deckView = null;
        [SerializeField]
        private GameObject specialSkillView = null;
        [SerializeField]
        private Button changeStrategyButton = null;
        [SerializeField]
        private Button changeLeaderButton = null;
        [SerializeField]
        private Button showSpecialSkillsButton = null;
        [SerializeField]
        private Button closeButton = null;

        /// <summary>
        /// Holds the strategy buttons; SetFilterButton detaches them and re-attaches them here to
        /// apply a filter.
        /// </summary>
        [SerializeField]
        private ScrollPager strategyPager = null;
        [SerializeField]
        private Button strategyPrefab = null;

        [SerializeField]
        private StrategyAttributeIcon selectedStrategyIcon = null;
        [SerializeField]
        private Text selectedStrategyName = null;

        /// <summary>
        /// Each card gets one tile in each container, built from the two prefabs below in
        /// CardIconInitialize.
        /// </summary>
        [SerializeField]
        private GameObject cardIconContainerForDeckView = null;
        [SerializeField]
        private GameObject cardIconContainerForSpecialSkillsView = null;

        //他のPrefabとは違いButtonのデータしか入っていないのでInspector上で扱いやすいよう、あえてButtonの名前にしている
        [SerializeField]
        private Button cardIconPrefabForDeckView = null;
        [SerializeField]
        private Button cardIconPrefabForSpecialSkillsView = null;

        //現在の並び順を選んでいるフィルター条件
        private FilterStrategy.eFilterType filterType;

        //部隊に変更があったかどうか。このViewを抜ける時にCallbackへ渡す。
        private bool isDirty;

        //View終了時に呼ぶイベント
        private event System.Action<bool> CloseEvent = delegate { };

        //戦術の並び替えボタン
        [SerializeField]
        private Button filterButton = null;
        [SerializeField]
        private Text filterText = null;

        /// <summary>
        /// Coroutine run on load. If either request fails, an error is shown and it stops without
        /// calling Initialize, so the tabs are never built.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();
            deckIndex = context.deckIndex;
            CloseEvent += context.callback;

            //部隊情報の取得
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The same response object is reused for both requests, so each result must be read
            // before the next CallWait overwrites it.
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.Deck.Get(deckIndex), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "部隊情報の取得に失敗しました。");
                yield break;
            }
            cards = (JsonCollection)responce.result.dictionary.GetObject("cards");
            selectedStrategyId = (int)responce.result.dictionary.GetObject("strategy_id");
            // Slot of the first card flagged as leader, or 0 when no card is flagged. For example,
            // cards in slots 1 to 3 with slot 2 flagged give 2.
            leaderSlot = cards.Find(i => (bool)i["leader"]) == null ? 0 : (int)cards.Find(i => (bool)i["leader"])["slot"];


            //持っている戦術情報の取得
            yield return rpc.CallWait(Facility.GetStrategies(), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "戦術の取得に失敗しました。");
                yield break;
            }

            // Only owned strategies are kept, so the strategy tab and its filter never show
            // unowned ones; a null collection leaves the list empty.
            strategies = new List<Strategy>();
            JsonCollection jsonGetStrategiesList = responce.result.collection;
            if (jsonGetStrategiesList != null)
            {
                jsonGetStrategiesList.ForEach(i =>
                {
                    Strategy strategy = new Strategy((JsonDictionary)i);
                    //戦術を所持しているか
                    if (strategy.owned)
                    {
                        strategies.Add(strategy);
                    }
                });
            }

            Initialize();
        }

        private void Initialize()
        {
            //フィルター数値の初期化
            filterType = FilterStrategy.eFilterType.TypeNone;
            filterText.text = FilterStrategy.NameList[(int)filterType];

            // The special-skill tab is shown first. ChangePopupView only touches serialized
            // objects, while the three setup calls after it read the cards and strategies filled
            // in by OnViewDidLoad.
            popupStatus = PopupStatus.ShowSpecialSkills;
            ChangePopupView();
            UIInitialize();
            StrategyInitialize();
            CardIconInitialize();
        }

        //フィルターボタンのリンク
        private void SetFilterButton()
        {
            // Rebuilds the pager for the current filterType. Every existing button is detached
            // first. Then, for each filtered strategy in the filter's order, the pre-built button
            // with the same strategy id is found and re-attached. Buttons are reused rather than
            // recreated, so their click subscriptions survive; buttons not in the result stay
            // detached.
            List<Strategy> filterList = FilterStrategy.GetFilterItem(strategies, filterType);

            //既存のビューを全て消す
            foreach (var button in m_buttonList)
            {
                strategyPager.RemoveChild(button.GetButton().gameObject);
            }
            //フィルターに引っかかった戦術を元の戦術一覧から探して、Viewを生成
            for (int i = 0; i < filterList.Count; i++)
            {
                for (int j = 0; j < m_buttonList.Count; j++)
                {
                    if (m_buttonList[j].GetInfo().strategyId == filterList[i].strategyId)
                    {
                        strategyPager.SetChild(m_buttonList[j].GetButton().gameObject);
                        break;
                    }
                }
            }

            strategyPager.SetForcePageOne();
        }

        //UI
        private void UIInitialize()
        {
            //表示するタブを切り替えるボタンの処理
            changeStrategyButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    popupStatus = PopupStatus.ChangeStrategy;
                    ChangePopupView();
                });
            // Each tab button only sets popupStatus and redraws; the panels themselves are built
            // once in Initialize.
            changeLeaderButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    popupStatus = PopupStatus.ChangeLeader;
                    ChangePopupView();
                });
            showSpecialSkillsButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    popupStatus = PopupStatus.ShowSpecialSkills;
                    ChangePopupView();
                });

            //閉じるボタン
            closeButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // Reports whether the strategy or leader was changed on the server during this
                    // visit. CloseEvent starts as an empty delegate, so invoking it works even
                    // when the context's callback is null.
                    CloseEvent(isDirty);
                    RemoveSelf();
                });

            //戦術フィルターボタン
            filterButton.OnClickAsObservable().Subscribe(_ => OnfilterClick());
        }

        //表示するViewのリンク
        private void ChangePopupView()
        {
            //戦術の部隊の戦術を変えるための画面、リーダーを決めるための画面、長ったけ部隊の特技一覧を見る画面、Viewのinactive処理をShort-Handで記述してます
            strategyView.SetActive(!(changeStrategyButton.interactable = popupStatus != PopupStatus.ChangeStrategy));
            // Like the strategyView line above, each line sets interactable to "status is not this
            // tab" and shows the panel when that is false. The open tab's button is therefore
            // disabled and only its panel is active. For example, with ChangeLeader,
            // changeLeaderButton is disabled and deckView is shown, while the other two buttons
            // stay clickable and their panels are hidden.
            deckView.SetActive(!(changeLeaderButton.interactable = popupStatus != PopupStatus.ChangeLeader));
            specialSkillView.SetActive(!(showSpecialSkillsButton.interactable = popupStatus != PopupStatus.ShowSpecialSkills));
        }

        //戦術フィルターのリンク
        private void OnfilterClick()
        {
            // Opens the filter as a modal seeded with the current type; the chosen type comes back
            // through OnFilterCloseClick.
            var context = new FilterStrategyView.Context();
            context.closeWindow = new FilterStrategyView.OnCloseWindow(OnFilterCloseClick);
            context.filterType = filterType;

            SingletonComponent<Quavibex.ViewService>.Instance.AddModalView(context);
        }

        //戦術詳細画面の初期化
        private void StrategyInitialize()
        {
            // Builds one button per owned strategy, marks the current one through StrategyIcon,
            // and records each button in m_buttonList so SetFilterButton and ChangeStrategy can
            // reuse it.
            strategies.ForEach(i =>
            {
                //Viewの生成
                Button strategyView = Instantiate(strategyPrefab);
                this.strategyPager.SetChild(strategyView.gameObject);
                strategyView.GetComponent<StrategyIcon>().Setup(i, this.selectedStrategyId);
                // The Where reads selectedStrategyId at click time, so clicking the strategy
                // already in use sends no request. Ids are strings on Strategy and are compared as
                // text.
                strategyView.OnClickAsObservable().Where(_ => this.selectedStrategyId.ToString() != i.strategyId).Subscribe(_ =>
                {
                    StartCoroutine(this.ChangeStrategy(int.Parse(i.strategyId)));
                });

                //フィルター用の情報を格納
                StrategySetButton strategyButton = new StrategySetButton();
                strategyButton.Setup(i, strategyView);
                m_buttonList.Add(strategyButton);

                //そのViewが使用している戦術IDと現在選択している戦術が一致していた場合、戦術情報を更新する
                if (i.strategyId == selectedStrategyId.ToString())
                {
                    selectedStrategyName.text = i.strategyName;
                    selectedStrategyIcon.ChangeTexture(i.strategyId);
                }
            });
        }

        //サーバ側の処理
        private IEnumerator ChangeStrategy(int strategyId)
        {
            // Asks the server to set the deck's strategy; on failure, local state and icons are
            // left unchanged.
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.Deck.SetStrategy(deckIndex, strategyId), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "戦術変更に失敗しました。");
                yield break;
            }
            isDirty = true;
            selectedStrategyId = strategyId;

            //サーバ処理を終えたら、戦術使用状態を表示するアイコンを変更する
            m_buttonList.ForEach(i =>
            {
                // Every button is redrawn with the new id so the chosen one gets the selected
                // sprite, including buttons currently filtered out of the pager.
                i.GetButton().GetComponent<StrategyIcon>().Setup(i.GetInfo(), strategyId);
                if (i.GetInfo().strategyId == selectedStrategyId.ToString())
                {
                    selectedStrategyName.text = i.GetInfo().strategyName;
                    selectedStrategyIcon.ChangeTexture(i.GetInfo().strategyId);
                }
            });
        }

        //カードの詳細画面を初期化
        private void CardIconInitialize()
        {
            // For every card in the deck, builds a leader-tab tile and a special-skill tile from
            // the same Card model, and keeps the leader-tab button by slot for SetLeader.
            cards.ForEach(i =>
            {
                //カードの生成
                Button cardIcon = Instantiate(cardIconPrefabForDeckView);
                Button cardDetailedIcon = Instantiate(cardIconPrefabForSpecialSkillsView);
                cardIcon.transform.SetParent(cardIconContainerForDeckView.transform, false);
                cardDetailedIcon.transform.SetParent(cardIconContainerForSpecialSkillsView.transform, false);

                //部隊に表示するviewに?のマークで表示される可変固定部隊はリーダーにならない話
                Quavibex.Models.Card card = new Quavibex.Models.Card((JsonDictionary)i);
                cardIcon.GetComponent<CardForChangeLeader>().Setup(card);
                cardDetailedIcon.GetComponent<CardForSpecialSkills>().Setup(card);

                //リーダー変更のsubscribe
                if (deckIndex == 0 && card.provisional) { } //そのカードが初期対戦専用カード場合はリーダーにできない
                else
                {
                    // Provisional cards in deck 0 get no click handler, so they can never be
                    // picked as leader. For the other cards, clicking the current leader is
                    // ignored because the Where checks leaderSlot at click time.
                    cardIcon.OnClickAsObservable().Where(_ => this.leaderSlot != card.slot).Subscribe(
                        _ => StartCoroutine(this.SetLeader(card.slot)));
                }
                // Keyed by slot; Dictionary.Add throws if two cards share a slot.
                cardIcons.Add(card.slot, cardIcon);
            });
        }

        //リーダー変更のサーバ処理
        private IEnumerator SetLeader(long slot)
        {
            // Sends the new leader slot. The response carries the deck's full card list, which
            // replaces this.cards, and a missing list is treated as failure.
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.Deck.SetLeader(deckIndex, slot), responce);
            if ((this.cards = (JsonCollection)responce.result.dictionary.GetObject("cards")) == null)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "部隊情報の取得に失敗しました。");
                yield break;
            }
            // Updating leaderSlot makes later clicks on this card no-ops through the Where in
            // CardIconInitialize.
            isDirty = true;
            leaderSlot = slot;
            //リーダー変更の処理が終わったら、部隊用のカードに設置されているリーダーアイコンを差し替え、リーダーになったカードのボイスを鳴らす
            this.cards.ForEach(i =>
            {
                // Leader flags are redrawn from the server's list rather than flipped locally.
                // Every slot returned must already be a key in cardIcons.
                this.cardIcons[(long)i["slot"]].GetComponent<CardForChangeLeader>().SetLeaderIcon((bool)i["leader"]);
                // Plays a voice clip for the card the server marks as leader.
                if ((bool)i["leader"]) SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice((long)i["card_id"], 10200002);
            });
        }

        /// <summary>
        /// Close callback of the filter modal. Choosing the filter already applied skips the
        /// rebuild, so the pager is left as it is.
        /// </summary>
        private void OnFilterCloseClick(FilterStrategy.eFilterType type)
        {
            //現在適応されているフィルターと選択したフィルターが違う場合は、依存系を更新
            if (this.filterType != type)
            {
                this.filterType = type;
                filterText.text = FilterStrategy.NameList[(int)this.filterType];
                SetFilterButton();
            }
        }
    }
}
