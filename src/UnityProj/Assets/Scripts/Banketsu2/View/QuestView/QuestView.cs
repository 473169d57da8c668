/*
 * Runs the quest screen, which hosts one of three menu windows (main quests, expedition, lore)
 * over a map background. OnViewDidLoad loads decks and title asset bundles, starts loading the
 * flag LWF and indexes the serialized maps by name. It then builds the window chosen by the
 * context's start window and shows an event banner when a user badge entry matches. Windows talk
 * back through events: the main menu asks for map changes, the expedition window asks for
 * refreshed data, and the expedition and lore windows supply a back handler in onClickBack.
 * mapList caches each background texture after its first load, and isFlagLoad holds back the flag
 * animation until the flag movie has rendered once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LWF;
using Quavibex.Models;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
    public class QuestView : ViewBase
    {
        public enum StartWindowType
        {
            Quest,
            Expedition,
            Lore,
        }

        /// <summary>
        /// QuestSelectView opens this view with memory set to null. SetWindow forwards memory to
        /// the main or lore window's Setup.
        /// </summary>
        public class Context : ViewContext
        {
            public StartWindowType eStartWindow;
            public SelectMemory memory;
        }

        #region Definition

        public static class Constants
        {
            public const int QuestIdTypePart = 0;
            public const int QuestIdTypeChapter = 1;
            public const int QuestIdTypeStage = 2;

            /// <summary>
            /// Default map keys are looked up in mapList, so each must match the mapName of an
            /// entry in maps. The week and festival tabs share one key.
            /// </summary>
            public const string MapKeyMainDefault = "bg_japan";
            public const string MapKeyWeekDefault = "bg_onogoro";
            public const string MapKeyFestivalDefault = "bg_onogoro";
            public const string MapKeyExpeditionDefault = "bg_japan";
        }

        /// <summary>
        /// Selection state passed in through Context.memory and handed unchanged to the main or
        /// lore window; tabId starts at -1.
        /// </summary>
        public class SelectMemory
        {
            public int tabId = -1;
            public int selectIdType;
            public string partId;
            public string chapterId;
            public string stageId;
            public string questId;
            public string loreCardId;
        }

        public class ServerSelect
        {
        }

        private enum WindowType
        {
            NormalWindow = 0,
            ExpeditionWindow,
        }

        private enum RequestType
        {
            GetExpeditionList,
            GetQuestBadge,
        }

        /// <summary>
        /// Set up per map in the inspector. mapTexture starts empty, is filled once by SetQuestMap,
        /// and is reused after that.
        /// </summary>
        [Serializable]
        public class MapData
        {
            public string mapName;
            public Vector2 position;

            public Texture mapTexture { get; private set; }
            public void setTextue(Texture mapTexture)
            {
                this.mapTexture = mapTexture;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Filled by CreateDecks during OnViewDidLoad. It stays empty if the deck request does not
        /// return a collection.
        /// </summary>
        public List<Models.Deck> Decks { get; private set; }

        [SerializeField]
        private RawImage backGroundImage;

        [SerializeField]
        private HomeButtonSub returnButton;

        [SerializeField]
        private MenuWindow mainMenuPrefub;

        [SerializeField]
        private ExpeditionMenuWindow expeditionMenuPrefub;

        [SerializeField]
        private LoreMenuWindow loreMenuPrefub;

        [SerializeField]
        private GameObject windowParent;

        // フラグのアニメーション情報
        [SerializeField]
        private UILWFPlayer flagLwfPlayer;

        [SerializeField]
        private Texture loreBackGroundTextue;

        [SerializeField]
        private Button backButton;

        [SerializeField]
        private EventFixBanner eventFixBanner;

        [SerializeField]
        private Image eventBadge;

        [SerializeField]
        private Sprite eventKangeisaiSprite;

        // 各マップ
        [SerializeField]
        private MapData[] maps;

        // Mapのテスクチャ
        private Texture mapJapanTextue;
        private Texture mapChubuTextue;
        private Texture mapChugokuTextue;
        private Texture mapKinkiTextue;
        private Texture mapOnogoroTextue;
        private Texture mapShikokuTextue;

        // MapのDictionary
        Dictionary<string, MapData> mapList;

        /// <summary>
        /// Copied from the context on load and read by SetWindow and by the event badge check;
        /// nothing else in this class changes it.
        /// </summary>
        private QuestView.StartWindowType eStartWindowType;

        /// <summary>
        /// Becomes true only in the flag movie's first render handler; PlayFlagAnimation waits on
        /// it.
        /// </summary>
        private bool isFlagLoad;

        // ExpeditionMenuWindow
        ExpeditionMenuWindow expeditionMenuWindow;

        GameObject formationWindowGameObject;

        /// <summary>
        /// Latest expedition data. It is replaced on each GetExpeditionList request that returns a
        /// result, and passed to the expedition window.
        /// </summary>
        QuestExpedition questExpedition;

        /// <summary>
        /// Written from the quest_type field of a GetQuestBadge response, or 0 when that field is
        /// absent.
        /// </summary>
        int badgeQuestType;

        /// <summary>
        /// Back handler taken from the expedition or lore window. It stays null when only the main
        /// quest window has been built.
        /// </summary>
        Func<bool> onClickBack;

        #endregion

        #region UnityEvents

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The loading tips opened here are closed in OnViewDidAdd.
            SingletonComponent<ModalService>.Instance.OpenLoadingTips();

            this.Decks = new List<Models.Deck>();
            // Decks finish loading before the asset bundles and window setup start.
            yield return CreateDecks(Decks);

            AssetBundleService aseetService = AssetBundleService.Instance;
            // Both title bundles load at the same time. The unifier waits for both before flag
            // loading and window setup continue.
            using (var unifier = new CoroutineUnifier(AssetBundleService.Instance))
            {
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles", null, BundleCacheLevel.MIN, true));
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("ExpeditionTitles", null, BundleCacheLevel.MIN, true));
                yield return unifier.Wait();
            }

            isFlagLoad = false;

            // Flag loading is not waited for; PlayFlagAnimation polls isFlagLoad instead.
            flagLwfPlayer.Load(OnLoadFlagLwfPlayer);

            // MapのDataを作成
            mapList = new Dictionary<string, MapData>();
            for (int i = 0; i < maps.Length;i ++ )
            {
                // Dictionary.Add throws on a repeated mapName, so every entry in maps needs a
                // unique name.
                mapList.Add(maps[i].mapName, maps[i]);
            }

            returnButton.onClickEvent += OnClickReturnButton;
            returnButton.Setup();

            eStartWindowType = viewLoadEvent.GetContext<Context>().eStartWindow;

            SelectMemory selectMemory = viewLoadEvent.GetContext<Context>().memory;
            // The back button is subscribed only after this wait, so back presses made while the
            // window is being built are not handled.
            yield return SetWindow(selectMemory);

            backButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickBackButton();
            });

            SingletonComponent<SoundService>.Instance.AddLoadSe(new[] { "_10020001", "_10030001", "_10040001", "_10670001" });

            var user = SingletonComponent<UserService>.Instance.status;
            // バッジ情報が作成しているか
            if (user.eventBadges != null)
            {
                // バッジ情報分
                for (int i = 0; i < user.eventBadges.Count; i++)
                {
                    // viewId = 2　がメニュー(クエストタブ)
                    if (user.eventBadges[i].viewId == 2)
                    {
                        // setId = 4 が　バナーを止める処理として設置してある
                        if (user.eventBadges[i].setId == 4)
                        {
                            // イベントコードごとの処理
                            switch (user.eventBadges[i].generalId1)
                            {
                                // 感謝と発見の大航海祭　開催期間
                                case 1:
                                    // 通常クエストかどうか
                                    if (this.eStartWindowType == StartWindowType.Quest)
                                    {
                                        // プレイヤー情報の開始時点のプレイヤーのレベルと
                                        // 設定してあるストップレベルの値を比較して
                                        // プレイヤーのレベルが小さいければバナーが停止していないだけ
                                        if (user.eventBadges[i].generalId2 >= user.level)
                                        {
                                            // バナーを表示
                                            this.eventBadge.gameObject.SetActive(true);
                                            // Reached only by an entry with viewId 2, setId 4 and
                                            // generalId1 1, and only when the view started on the
                                            // quest window. Example: generalId2 of 30 with player
                                            // level 25 or 30 shows the banner; level 31 leaves it
                                            // hidden.
                                            this.eventBadge.sprite = this.eventKangeisaiSprite;
                                            this.eventBadge.SetNativeSize();
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // Closes the loading tips opened at the start of OnViewDidLoad once the view has been
            // added.
            SingletonComponent<ModalService>.Instance.CloseLoadingTips(false);
        }
        #endregion

        #region Methods

        // クエストデッキの作成
        private IEnumerator CreateDecks(List<Models.Deck> decks)
        {
            var rpc = RpcService.Instance;
            var response = rpc.ObtainResponse();

            // Requests every deck through the RPC service and appends one Deck per returned
            // element to the list the caller passes in.
            yield return rpc.CallWait(Commands.Deck.GetAll(), response);

            // A result that isn't a collection ends the coroutine and leaves the list unchanged,
            // so the caller gets an empty list instead of an error.
            if (!response.result.IsCollection)
            {
                yield break;
            }

            var raws = response.result.collection;

            for (var i = 0; i < raws.Count; i++)
            {
                // Each element is cast to JsonDictionary, so an element of another type throws
                // here.
                decks.Add(new Models.Deck((JsonDictionary)raws[i]));
            }
        }

        private IEnumerator SetWindow(SelectMemory selectMemory = null)
        {
            // Lore plays the story music and every other window plays the map music. The music
            // starts only after the window coroutine has finished.
            BgmKeys bgmkey = BgmKeys.Map;
            switch (this.eStartWindowType)
            {
                case StartWindowType.Quest:
                    yield return SetQuestWindow(selectMemory);
                    break;
                case StartWindowType.Expedition:
                    yield return SetExpeditonWindow();
                    break;
                case StartWindowType.Lore:
                    yield return SetLoreWindow(selectMemory);
                    bgmkey = BgmKeys.Story;
                    break;
                // Handles start values outside the three enum members, for example an integer cast
                // to StartWindowType.
                default:
                    // クエスト選択画面
                    yield return SetQuestWindow(selectMemory);
                    break;
            }
            SingletonComponent<SoundService>.Instance.Play(bgmkey, string.Empty);
        }

        // メインクエスト
        private IEnumerator SetQuestWindow(SelectMemory selectMemory = null)
        {
            // windowの削除
            DestroyWindow();

            // A new main menu window is created each time under windowParent, after DestroyWindow
            // has queued the old children for destruction.
            var menuWindow = UnityEngine.GameObject.Instantiate(this.mainMenuPrefub);
            menuWindow.transform.SetParent(this.windowParent.transform, false);

            // Map changes come back through ChangeMapEvent, which sets the background and the
            // flag; this method sets no background itself.
            menuWindow.onClickFormationSelectEvent += OnClickFormationSelectButton;
            menuWindow.changeMapEvent += ChangeMapEvent;

            // デッキセットアップ
            yield return menuWindow.Setup(selectMemory);

            // バナーごとの処理を書きます
            if (SingletonComponent<UserService>.Instance.status.eventFixBanner != null)
            {
                // The fixed event banner appears only when the user status has a banner with popup
                // set. Its Setup finishes before this window counts as built.
                if (SingletonComponent<UserService>.Instance.status.eventFixBanner.popup)
                {
                    eventFixBanner.gameObject.SetActive(true);
                    yield return eventFixBanner.Setup();
                }
            }
        }

        // 探索画面
        private IEnumerator SetExpeditonWindow()
        {

            // 探索情報を処理
            yield return StartCoroutine(CallRequest(RequestType.GetExpeditionList));

            // NormalWindow で使用する BackGround を作成
            SetQuestMap(Constants.MapKeyExpeditionDefault);

            // windowの破棄
            DestroyWindow();

            // The expedition list was fetched first, so questExpedition holds current data when
            // Setup runs. The background was requested before the old window was removed.
            expeditionMenuWindow = UnityEngine.GameObject.Instantiate(expeditionMenuPrefub);
            expeditionMenuWindow.transform.SetParent(windowParent.transform, false);

            // From here on, back presses go through this window's OnClickBack; see
            // OnClickBackButton.
            onClickBack = expeditionMenuWindow.OnClickBack;
            // The window asks for a refresh through this event. The refresh fetches the list again
            // and passes it back through UpdateExpedition.
            expeditionMenuWindow.updateExpeditionEvent += UpdateExpeditionEvent;

            // 探索情報を生成する
            yield return expeditionMenuWindow.Setup(this.questExpedition);
        }

        // 物語
        private IEnumerator SetLoreWindow(SelectMemory selectMemory = null)
        {
            // This texture also marks the lore window as open, because OnUpdateByMailBox compares
            // the background against it.
            this.backGroundImage.texture = this.loreBackGroundTextue;
            DestroyWindow();

            var loreMenuWindow = Instantiate(loreMenuPrefub);
            loreMenuWindow.transform.SetParent(windowParent.transform, false);

            // Replaces any back handler left by a previous window.
            onClickBack = loreMenuWindow.OnClickBack;
            // The shared back button is passed to the lore window along with the remembered
            // selection.
            yield return loreMenuWindow.Setup(this.backButton, selectMemory);
        }

        // 絆話を獲得した場合に中身をリスト更新する
        public void OnUpdateByMailBox()
        {
            // 絆話が 開いているとき
            if (this.backGroundImage.texture == this.loreBackGroundTextue)
            {
                // 絆話を再作成
                StartCoroutine(this.SetLoreWindow());
            }
        }

        // ウィンドウの破棄
        private void DestroyWindow()
        {
            // Object.Destroy takes effect at the end of the frame, so the old children still exist
            // while the new window is created in the same frame.
            foreach (Transform child in windowParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // The expedition window is the only window kept in a field, so it is the only
            // reference cleared here.
            this.expeditionMenuWindow = null;
        }

        #region 探索関係

        private IEnumerator UpdateExpedition()
        {
            yield return StartCoroutine(CallRequest(RequestType.GetExpeditionList));

            // Runs only from the expedition window's update event, after the new list has been
            // stored by CallRequest.
            this.expeditionMenuWindow.UpdateExpedition(this.questExpedition);
        }

        #endregion

        #region API
        /// <summary>
        /// Sends the request matching type through the RPC service and waits for it, then hands the
        /// result to AnalysisJson.
        /// </summary>
        private IEnumerator CallRequest(RequestType type, ArrayList param = null)
        {
            var rpc = RpcService.Instance;
            var response = rpc.ObtainResponse();

            switch (type)
            {
                case RequestType.GetExpeditionList:
                    yield return rpc.CallWait(Expedition.GetExpeditionList(), response);
                    break;
                case RequestType.GetQuestBadge:
                    yield return rpc.CallWait(Event.GetQuestBadge(), response);
                    break;
            }

            // With a null result nothing is stored, so questExpedition or badgeQuestType keeps its
            // earlier value.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, RequestType type)
        {
            switch (type)
            {
                case RequestType.GetExpeditionList:
                    this.questExpedition = new QuestExpedition(jsonObj.dictionary);
                    break;
                case RequestType.GetQuestBadge:
                    // quest_type is read as a long with 0 as the fallback, then cast to int.
                    this.badgeQuestType = (int)jsonObj.dictionary.GetValue("quest_type", 0L);
                    break;
            }
        }

        #endregion

        #region フォーメーション

        // 指定したマップの構築。同じ場合は再構築を行わない
        private void SetQuestMap(string key)
        {
            // Only the first call for a key loads its texture; later calls reuse the cached one.
            // The key must be a mapName from maps, otherwise the dictionary lookup throws.
            if (mapList[key].mapTexture == null)
            {
                // The load is asynchronous, so the background changes when the callback runs, not
                // when this method returns.
                SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<UnityEngine.Texture>(
                ImageHelper.GetQuestMapPath(key),
                (Texture asset) =>
                {
                    // 読み込んだ後にDictionaryにtextureを保存
                    mapList[key].setTextue(asset);
                    backGroundImage.texture = mapList[key].mapTexture;
                }, BundleCacheLevel.MIN, true);
            }
            else
            {
                backGroundImage.texture = mapList[key].mapTexture;
            }
        }

        // フラグのアニメーションを再生（ロード済み確認）
        private IEnumerator PlayFlagAnimation(QuestStage questStage)
        {
            bool isPlay = false;
            // Polls every 0.01 s until OnLoadFlagLwfPlayer has set isFlagLoad. It then places the
            // flag at the stage map's position and plays it from frame 1.
            while (!isPlay)
            {
                if (isFlagLoad)
                {
                    // questStage.mapImage must also be a mapList key. That map's stored position
                    // becomes the flag's local position.
                    flagLwfPlayer.transform.localPosition = (Vector2)mapList[questStage.mapImage].position;

                    // アニメの再生
                    flagLwfPlayer.GotoAndPlay(1);
                    isPlay = true;
                }
                else
                {
                    // 再生停止してるように見える
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }

        // 数字を漢字に変換するメソッド
        public static string GetKanjiNumber(int setNumber)
        {
            // 3桁の数字想定　なので（一十百）
            string kanjiNumber = string.Empty;

            // 百単位
            int hundred = setNumber / 100;

            // 十単位
            int decade = (setNumber % 100) / 10;

            // １
            int one = setNumber % 10;

            // 漢字入れる始まり
            if (hundred > 0)
            {
                // The number is split into hundreds, tens and ones. A digit of 1 in the hundreds
                // or tens place writes only the unit character; larger digits put
                // KanjiNumber[digit] in front of it. Example: 215 gives hundred 2, decade 1, one
                // 5, which produces KanjiNumber[2] + 百, then 十, then KanjiNumber[5]. Zero digits
                // are skipped, so 0 returns an empty string.
                kanjiNumber = hundred == 1 ? "百" : string.Format("{0}百", QuestStage.Constants.KanjiNumber[hundred]);
            }

            if (decade > 0)
            {
                kanjiNumber += decade == 1 ? "十" : string.Format("{0}十", QuestStage.Constants.KanjiNumber[decade]);
            }

            if (one > 0)
            {
                kanjiNumber += QuestStage.Constants.KanjiNumber[one];
            }

            return kanjiNumber;
        }
        #endregion

        #region Event
        // 戻るボタン
        private void OnClickReturnButton()
        {
            // Saves before leaving for the home view.
            SingletonComponent<SaveDataService>.Instance.Save();
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }

        // パーティセレクトアニメーション終了後に動く
        private void OnClickFormationSelectButton(QuestStage info)
        {
            // 編成の送信
            SingletonComponent<SaveDataService>.Instance.Save();

        }

        // タブが切り替わった時のイベント
        private void ChangeMapEvent(bool isChange, int tabType, QuestStage questStage)
        {
            // isChange true means a stage was picked: a null stage falls back to the main map,
            // otherwise the stage's map is shown and the flag animation starts. isChange false
            // means a tab switch: tabs 0, 1 and 2 each select a default map, other tab types keep
            // the current background, and the flag is hidden.
            if (isChange)
            {
                if (questStage == null)
                {
                    // 本土にする処理
                    SetQuestMap(Constants.MapKeyMainDefault);
                }
                else
                {
                    SetQuestMap(questStage.mapImage);
                    flagLwfPlayer.OnSetVisible(true);
                    StartCoroutine(PlayFlagAnimation(questStage));
                }
            }
            else
            {
                switch (tabType)
                {
                    case 0:
                        SetQuestMap(Constants.MapKeyMainDefault);
                        break;
                    case 1:
                        SetQuestMap(Constants.MapKeyWeekDefault);
                        break;
                    case 2:
                        SetQuestMap(Constants.MapKeyFestivalDefault);
                        break;
                }
                flagLwfPlayer.OnSetVisible(false);
            }
        }

        // 探索関係
        private void UpdateExpeditionEvent()
        {
            // The refresh runs as a coroutine on this view, so the expedition window is updated
            // only after the request completes.
            StartCoroutine(this.UpdateExpedition());
        }

        private void OnClickBackButton()
        {
            if (onClickBack != null)
            {
                // A handler that returns false keeps the user on this view. A handler that returns
                // true, or no handler as on the main quest window, saves and goes back to
                // QuestSelectView.
                if (!onClickBack())
                {
                    return;
                }
            }

            SingletonComponent<SaveDataService>.Instance.Save();
            SingletonComponent<ViewService>.Instance.ChangeView(new QuestSelectView.Context());
        }

        #endregion

        /// <summary>
        /// Runs once the flag movie has loaded. On its first call the render handler removes itself
        /// and marks the flag as loaded. It then hides and stops the flag until PlayFlagAnimation
        /// needs it.
        /// </summary>
        private void OnLoadFlagLwfPlayer(LWF.Movie movie)
        {
            // ロード完了したらレンダー終了したタイミングでリトライするようにする
            this.flagLwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (movieFlag) =>
            {
                // フラグ取りまくらずリトライハンドラはレンダータイミングで処理したくなく、ここで解除する
                movieFlag.lwf._root.ClearEventHandler("render");

                // ロード完了後は非表示にして停止
                isFlagLoad = true;
                flagLwfPlayer.OnSetVisible(false);
                flagLwfPlayer.Stop();
            });
        }
    }
    #endregion
}
