/*
 * Runs a screen where the player gives gift items to one card and watches how it reacts.
 * OnViewDidLoad reads the card, close callback and campaign type from the context, fetches the
 * gift list over RPC, preloads the character sprite and builds the screen. Clicking an icon opens
 * a quantity picker, and the chosen amount is sent with GiveGift. The response starts a timed
 * chain, AnimeScene1, then AnimeScene2, then AnimeScene3, which compares the old m_cardInfo with
 * the card in m_giftGive to choose effects. It then adopts the new card, fetches the gifts again
 * and rebuilds through Setup. Two flags record which stage is running so the skip button knows
 * where to jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{

#pragma warning disable 0414
    /// <summary>
    /// プレゼント選択
    /// </summary>
    public class CardGiftSelectGiftView : ViewBase
    {
        /// <summary>
        /// コンテキスト
        /// </summary>
        public new class Context : ViewContext
        {
            /// <summary>
            /// The card the gifts go to. This view keeps its values as the before state until a
            /// give has finished animating.
            /// </summary>
            public Models.Card cardInfo;
            /// <summary>
            /// Called by the back button just before the view removes itself. It may be left null.
            /// </summary>
            public OnCloseWindow closeWindow;
            /// <summary>
            /// A nonzero value shows the trust event badge, set up with this value. Zero leaves the
            /// badge as it already is.
            /// </summary>
            public int campaignType;
        }

        /// <summary>
        /// 定数
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// Durations below are frame counts divided by this rate. So 55 frames is about 1.83
            /// seconds and 13 frames about 0.43 seconds.
            /// </summary>
            public const int FlashFrameRate = 30;   // フラッシュのフレームレート
            /// <summary>
            /// Width times height gives 12 icons per page. SetGiftIcon restarts the in-page
            /// position once it reaches that count.
            /// </summary>
            public const int PageWidthMaxButtonCount = 4;   // 横の最大ボタン数
            public const int PageHeightMaxButtonCount = 3;   // 縦の最大ボタン数
            public const float ItemSizeX = 83f;
            public const float ItemSizeY = 83f;
            // テキスト
            public const string GetPrizeLevelMaxMess = "親愛度Lv.はこれ以上、上昇しません";
            // ボーナスタイプ
            public const int CampaignType1 = 1;     //親愛度 + 経験値
            public const int CampaignType2 = 2;     //親愛度 + ゴールド
            public const int CampaignType3 = 3;     //親愛度 + カード入手率
            /// <summary>
            /// The minimum number of slots shown on SP. SetGiftIcon adds vacancy objects until the
            /// grid reaches it.
            /// </summary>
            public const int DefoIconNumSp = 16;    //空き表示数
        }

        public delegate void OnCloseWindow();

        // 親から渡ってくる値
        private Models.Card m_cardInfo;
        /// <summary>
        /// Replaced with a fresh list on each GetGift response. SetGiftIcon builds the icon grid
        /// from it.
        /// </summary>
        private List<Models.GiftGet> m_giftList;
        /// <summary>
        /// The last clicked icon. Its position places the select effect, and its gift item id goes
        /// into GiveGift.
        /// </summary>
        private CollectionGiftIcon m_selectIcon;
        /// <summary>
        /// The result of the last give. Its card holds the after values, which are compared with
        /// m_cardInfo to pick effects, and it becomes m_cardInfo once the animation is over.
        /// </summary>
        private Models.GiftGive m_giftGive;

        // 閉じるボタン
        private OnCloseWindow m_onCloseWindow;

        private int m_campaignType;     // キャンペーン情報

        /// <summary>
        /// True from the give response until AnimeScene2 starts. While it is set, the skip button
        /// jumps straight to AnimeScene2.
        /// </summary>
        private bool isSendAnimeFlg;    // 贈与演出中
        /// <summary>
        /// True from AnimeScene2 until AnimeScene3. While it is set, the skip button jumps to the
        /// lottery view or to AnimeScene3.
        /// </summary>
        private bool isUpTrustAnime;    // 親愛度アップ演出中
        /// <summary>
        /// A per-frame subscription that waits for the voice to end or for a click. It is disposed
        /// the first time it fires.
        /// </summary>
        private IDisposable animStream; // 演出待ちストリーム

        [SerializeField]
        private Button backButton;          // 戻るボタン

        [SerializeField]
        private CardGiftInfoPanel cardInfoPanel;    // カード情報

        [SerializeField]
        private CollectionGiftIcon giftIconPrefab;  // アイコンPrefab

        [SerializeField]
        private UICharacterUp uiCharacter;  // キャラクター

        [SerializeField]
        private Image upCharImage;  // 親愛度アップのハートキャラ

        [SerializeField]
        private ScrollPager scrollPager;        // アイテム一覧

        [SerializeField]
        GameObject dummyPanel;                  // タッチ不能パネル

        [SerializeField]
        private Button animeSkipButton;  // プレゼント選択アニメスキップボタン

        [SerializeField]
        private HomeButtonSub homeButton;
        [SerializeField]
        private GameObject itemToolthip;    //　ツールチップ
        [SerializeField]
        private Text toolthipText;          // ツールチップテキスト

        [SerializeField]
        private UILWFPlayer jobIconLwf;     // 属性アイコンLWF
        [SerializeField]
        private UILWFPlayer trustGuageLwf;  // 親愛度ゲージLWF
        [SerializeField]
        private UILWFPlayer selectLwf;      // 選択中のアイテム演出
        [SerializeField]
        private UILWFPlayer heartLv1Lwf;    // 親愛度Up1演出
        [SerializeField]
        private UILWFPlayer heartLv2Lwf;    // 親愛度Up2演出
        [SerializeField]
        private UILWFPlayer heartLv3Lwf;    // 親愛度Up3演出
        [SerializeField]
        private UILWFPlayer heartLv4Lwf;    // 親愛度Up4演出
        [SerializeField]
        private UILWFPlayer heartExLwf;     // 親愛度経験値Up演出

        [SerializeField]
        private GameObject particle1;
        [SerializeField]
        private GameObject particle2;
        [SerializeField]
        private GameObject particle3;
        [SerializeField]
        private GameObject particle4;
        [SerializeField]
        private GameObject GauseCamera;
        [SerializeField]
        private GameObject FrontCamera;

        [SerializeField]
        private CardGiftEventTrustBadge eventTrustBadge;       //  親愛度イベント（カード固定イベント）
        [SerializeField]
        private CardGiftEventCharacterBadge eventCharacterBadge;       //  親愛度イベント（キャラ固定イベント）

        [SerializeField]
        private Vector3 toolThipOffset; // ツールチップのオフセット

        /// <summary>
        /// Vacancy:Prefab
        /// </summary>
        [SerializeField]
        private GameObject vacancyPrefab;
        /// <summary>
        /// Padding objects added on SP. The list is cleared each time the grid is rebuilt, after
        /// the pager children are destroyed.
        /// </summary>
        private List<GameObject> vacancys = new List<GameObject>();

        // 複数選択フラグ, true:選択あり, false:選択なし
        bool isSelectQuentityFlg = true;

        /// <summary>
        /// ビュー切り替え終了時
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The load event's context must be this view's Context. Otherwise `as` yields null and
            // these field reads throw.
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response responce = rpc.ObtainResponse();

            m_cardInfo = (viewLoadEvent.Context as Context).cardInfo;

            m_campaignType = (viewLoadEvent.Context as Context).campaignType;

            // The gift list must be filled before Initialized, because Setup builds the icons from
            // m_giftList.
            yield return rpc.CallWait(Commands.CardGift.GetGift(), responce);

            OnRpcCardGiftGetGift(responce.result);

            // キャラクター立絵ロード
            yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsyncCoroutine<Sprite>(ImageHelper.GetCharacterUpPath(m_cardInfo.cardId));           
            // The character sprite was loaded asynchronously just above. Setup's synchronous
            // LoadAsset of the same path therefore runs only after that load has finished.
            Initialized();

            yield break;       
        }

        /// <summary>
        /// Fetches the gift list again and rebuilds only the icon grid. The character, cameras,
        /// card panel and effects are left untouched.
        /// </summary>
        public void OnUpdateByMailBox()
        {
            StartCoroutine(_OnUpdateByMailBox());
        }

        private void OnUpdateByInventory()
        {
            StartCoroutine(_OnUpdateByMailBox());
        }

        private IEnumerator _OnUpdateByMailBox()
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response responce = rpc.ObtainResponse();

            yield return rpc.CallWait(Commands.CardGift.GetGift(), responce);

            OnRpcCardGiftGetGift(responce.result);

            SetGiftIcon();

            yield break;
        }

        /// <summary>
        /// 獲得プレゼント一覧取得APIレスポンス
        /// </summary>
        private void  OnRpcCardGiftGetGift(JsonObject result)
        {
            // Each call throws away the previous list, so an empty collection gives an empty grid.
            // Each entry must be a JsonDictionary, or the cast throws.
            m_giftList = new List<Models.GiftGet>();
            var collection = result.collection;
            collection.ForEach(dictionary =>
            {
                var gift = new Models.GiftGet((JsonDictionary)dictionary);
                m_giftList.Add(gift);
            });
        }

        /// <summary>
        /// 親愛プレゼントAPIレスポンス
        /// </summary>
        private void OnRpcCardGiftGiveGift(JsonObject result)
        {
            // Reached from the GiveGift RPC callback, while m_cardInfo still holds the before
            // values. The gauge effect plays only if trust exp changed. The job icon effect plays
            // only if law or chaos changed.
            SingletonComponent<SoundService>.Instance.PlaySe("_10120001");

            JsonDictionary resultGive = result.dictionary;
            m_giftGive = new Models.GiftGive(resultGive);

            // The select effect is moved onto the clicked icon and restarted from frame 1.
            selectLwf.transform.position = m_selectIcon.transform.position;
            selectLwf.gameObject.SetActive(true);
            selectLwf.GotoAndPlay(1);

            // 親愛度Up演出
            if (m_giftGive.card.trustExp != m_cardInfo.trustExp)
            {
                trustGuageLwf.gameObject.SetActive(true);
                trustGuageLwf.GotoAndPlay(1);
            }

            // 属性Up演出
            if (m_giftGive.card.law != m_cardInfo.law || m_giftGive.card.chaos != m_cardInfo.chaos)
            {
                jobIconLwf.gameObject.SetActive(true);
                jobIconLwf.GotoAndPlay(1);
            }

            isSendAnimeFlg = true;

            // After 55 frames at 30 per second, about 1.83 seconds, AnimeScene1 runs. Pressing
            // skip while isSendAnimeFlg is set goes to AnimeScene2 without this wait.
            Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 55f / Constants.FlashFrameRate),
                () =>
                {
                    AnimeScene1();
                });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialized()
        {
            //SE、ボイスをロード
            SingletonComponent<SoundService>.Instance.AddLoadSe(
                "_10080001",
                "_10090001",
                "_10100001",
                "_10110001",
                "_10120001"
                );

            // Loads the sound effects, hides every effect, wires the buttons, and then calls Setup
            // to draw the card and the grid.
            ParticleAllStop();      // パーティクルの停止

            // 属性アイコン演出
            jobIconLwf.Load(OnLoadJobIconLwf);
            // Each LWF is loaded with a callback that stops it, and its object is hidden. So
            // nothing plays until a give calls GotoAndPlay(1) on it.
            jobIconLwf.gameObject.SetActive(false);

            // 親愛度演出
            trustGuageLwf.Load(OnLoadTrustGuageLwf);
            trustGuageLwf.gameObject.SetActive(false);

            selectLwf.Load(OnLoadSelectLwf);
            selectLwf.gameObject.SetActive(false);

            heartLv1Lwf.Load(OnLoadHeart1Lwf);
            heartLv1Lwf.gameObject.SetActive(false);
            heartLv2Lwf.Load(OnLoadHeart2Lwf);
            heartLv2Lwf.gameObject.SetActive(false);
            heartLv3Lwf.Load(OnLoadHeart3Lwf);
            heartLv3Lwf.gameObject.SetActive(false);
            heartLv4Lwf.Load(OnLoadHeart4Lwf);
            heartLv4Lwf.gameObject.SetActive(false);
            heartExLwf.Load(OnLoadHeartExLwf);
            heartExLwf.gameObject.SetActive(false);

            //ツールチップの非表示
            itemToolthip.SetActive(false);

            // 演出スキップボタンイベント
            animeSkipButton.OnClickAsObservable().Subscribe(_ => { OnClickAnimeSkipButton(); });

            // 閉じるボタンイベント
            backButton.OnClickAsObservable().Subscribe(_ => { OnClickBackButton(); });

            homeButton.Setup();
            // The home button goes through OnClickCloseButton, which changes to the home view
            // without calling m_onCloseWindow.
            homeButton.onClickEvent += OnClickCloseButton;

            isSendAnimeFlg = false;
            isUpTrustAnime = false;

            // 全体のセットアップ
            Setup();

            // Touch blocking starts off. It is turned on when a give request is sent and turned
            // off again at the end of AnimeScene3.
            dummyPanel.SetActive(false);

            // アイテム
            if (m_campaignType != 0)
            {
                // The badge is activated before Setup is called on it, so it is visible whenever a
                // campaign type is given.
                eventTrustBadge.gameObject.SetActive(true);

                eventTrustBadge.Setup(m_campaignType);
            }

            eventCharacterBadge.Setup(m_cardInfo.cardId);
        }

        /// <summary>
        /// 全体のセットアップ
        /// </summary>
        private void Setup()
        {
            // Resets the screen to its idle state, and runs again after each give. It undoes what
            // the animation changed: particles off, gauss camera off, front camera back on, and
            // the standing character shown again.
            ParticleAllStop();
            GauseCamera.gameObject.SetActive(false);
            FrontCamera.gameObject.SetActive(true);

            // カード情報
            cardInfoPanel.Setup(m_cardInfo);

            // キャラクター立絵
            uiCharacter.gameObject.SetActive(true);
            uiCharacter.ShowCharacter(m_cardInfo.cardId);
            CardHelper.CardIdInfo cardIdInfo = new CardHelper.CardIdInfo(m_cardInfo.cardId);
            // Rarity 5 or more plays the rare effect, 3 or 4 plays the normal effect, and anything
            // lower stops the effect. The value is parsed from Rarity's string form, so that
            // string must be an integer.
            int rarity = int.Parse(cardIdInfo.Rarity.ToString());
            if (5 <= rarity)
            {
                uiCharacter.PlayEffect("rare");
            }
            else if (3 <= rarity)
            {
                uiCharacter.PlayEffect("normal");
            }
            else
            {
                uiCharacter.StopEffect();
            }
            uiCharacter.ChangePattern(FacePattern.Normal);

            // 親愛度アップハートキャラ
            upCharImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterUpPath(m_cardInfo.cardId));
            // Alpha starts at 0, so the 13-frame fade in AnimeScene2 takes the image from
            // transparent to opaque on every give.
            upCharImage.color = new Color(1f, 1f, 1f, 0f);
            upCharImage.gameObject.SetActive(false);

            // 親愛度Up演出
            heartLv1Lwf.gameObject.SetActive(false);
            heartLv2Lwf.gameObject.SetActive(false);
            heartLv3Lwf.gameObject.SetActive(false);
            heartLv4Lwf.gameObject.SetActive(false);


            // プレゼント一覧
            SetGiftIcon();
        }

        /// <summary>
        /// Stops the ParticleSystem on each direct child of the four particle roots, then hides the
        /// roots. Every direct child needs a ParticleSystem, or GetComponent yields null and Stop
        /// throws.
        /// </summary>
        private void ParticleAllStop()
        {
            foreach (Transform particle in particle1.transform)
            {
                particle.GetComponent<ParticleSystem>().Stop();
            }
            foreach (Transform particle in particle2.transform)
            {
                particle.GetComponent<ParticleSystem>().Stop();
            }
            foreach (Transform particle in particle3.transform)
            {
                particle.GetComponent<ParticleSystem>().Stop();
            }
            foreach (Transform particle in particle4.transform)
            {
                particle.GetComponent<ParticleSystem>().Stop();
            }

            particle1.SetActive(false);
            particle2.SetActive(false);
            particle3.SetActive(false);
            particle4.SetActive(false);
        }

        /// <summary>
        /// アイテムアイコンをセット
        /// </summary>
        private void SetGiftIcon()
        {
            // iconの子要素を一度すべて削除
            scrollPager.AllChildDestroy();
            // The pager children were destroyed just above, so neither old icons nor old vacancies
            // survive a rebuild.
            vacancys.Clear();

            // The position within a 12-slot page. With 20 gifts, the icons get positions 0 to 11,
            // then 0 to 7 on the next page.
            int columnNum = 0;  // ページ内の位置
            foreach (var icon in m_giftList)
            {
                if (Constants.PageWidthMaxButtonCount * Constants.PageHeightMaxButtonCount <= columnNum)
                {
                    columnNum = 0; // 改ページ
                }

                CollectionGiftIcon clone = Instantiate(giftIconPrefab);
                scrollPager.SetChild(clone.gameObject);
                clone.Setup(icon, columnNum);

                columnNum++;

                // クリックイベントセット
                clone.SetEventClick(OnClickGiftIcon);

                // マウスオンイベントセット
                clone.SetOnMouseEvent(OnMouseEvent);

                // マウスオフイベントセット
                clone.SetOffMouseEvent(OffMouseEvent);

                // ゲーム内の通貨なら数量0や１などでグレー表示に変化させる
                if (icon.quantity <= 0)
                {
                    // Items with zero or negative quantity still get an icon, but with a grey
                    // frame and SetButtonNoEnable applied.
                    clone.SetGrayFrame();
                    clone.SetButtonNoEnable();
                }
            }

            // SP時は空きスロットを埋める
            if (ConfigService.Instance.General.IsSP())
            {
                // The pager content's constraintCount is used as the column count. Up to 16 gifts,
                // the grid is padded to 16: for example, 10 gifts add 6 vacancies. Above 16, only
                // the last row is filled: with 4 columns, 18 gifts add (4 - 18 % 4) % 4 = 2
                // vacancies, and 20 gifts add 0.
                int colSpaceNum = scrollPager.Content.constraintCount;  //列

                int defoNum = Constants.DefoIconNumSp;
                if (defoNum < m_giftList.Count)
                {
                    // 列境界
                    defoNum = (colSpaceNum - ((m_giftList.Count) % colSpaceNum)) % colSpaceNum;
                }
                else
                {
                    // 4(列) * 4(行) = 16
                    defoNum -= (m_giftList.Count);
                }

                for (var i = 0; i < defoNum; i++)
                {
                    var vacancy = Instantiate(vacancyPrefab);
                    scrollPager.SetChild(vacancy);
                    vacancys.Add(vacancy);
                }
            }

        }

        #region コールバック
        /// <summary>
        /// レベルアップ親愛度画面閉じた後
        /// </summary>
        private void OnCloseLevelUpView() {

            // The after-give card is adopted only now, because the level-up view was given the old
            // one as beforeCardInfo. The gift list is then fetched again and Setup rebuilds the
            // screen.
            m_cardInfo = m_giftGive.card;

            // CheckTutorial below runs straight away and does not wait for this RPC callback.
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Commands.CardGift.GetGift(),
                (giftResult) =>
                {
                    OnRpcCardGiftGetGift(giftResult);
                    Setup();
                }
            );

            // チュートリアル
            CheckTutorial();
        }

        /// <summary>
        /// 抽選親愛度画面閉じた後
        /// </summary>
        private void OnCloseLotteryView() {

            // Reached when the lottery view closes. It continues to the same AnimeScene3 that the
            // other paths reach directly.
            AnimeScene3();
        }

        /// <summary>
        /// 個数選択後
        /// </summary>
        private void OnCloseQuantityView(int quantity)
        {
            // Touches are blocked before the request, and AnimeScene3 clears the block. The
            // clicked icon's item id and the chosen quantity are sent for the current card's
            // cardSeqId.
            dummyPanel.SetActive(true);

            RpcService rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Commands.CardGift.GiveGift(m_cardInfo.cardSeqId, m_selectIcon.GetGiftInfo().itemId, quantity),
                (result) =>
                {
                    OnRpcCardGiftGiveGift(result);
                }
            );
        }
        #endregion

        /// <summary>
        /// チュートリアルチェック
        /// </summary>
        private void CheckTutorial()
        {
            // Does nothing once TutorialService reports already. Otherwise it starts tutorial 5,
            // once for each matching entry in the user's tutorial list.
            if (SingletonComponent<TutorialService>.Instance.already) { return; }

            SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
            {
                // プレゼントチュートリアル
                if (i.tutorialId == 5)
                {
                    SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
                }
            });
        }

        /// <summary>
        /// 演出シーン1
        /// </summary>
        private void AnimeScene1()
        {
            // Shows the new trust values on the card panel first, then waits 1.2 seconds before
            // AnimeScene2.
            cardInfoPanel.SetupTrust(m_giftGive.card);
            Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 1.2f),
                () =>
                {
                    AnimeScene2();
                });
        }

        /// <summary>
        /// 演出シーン2
        /// </summary>
        private void AnimeScene2()
        {
            // 演出切り替え
            isSendAnimeFlg = false;
            // Swapping the flags changes what skip does: it now jumps past the reaction instead of
            // into it.
            isUpTrustAnime = true;

            // 非アクティブの化
            selectLwf.gameObject.SetActive(false);
            // Hides and stops the select, gauge and job effects started by the give response.
            selectLwf.Stop();

            trustGuageLwf.gameObject.SetActive(false);
            trustGuageLwf.Stop();

            jobIconLwf.gameObject.SetActive(false);
            jobIconLwf.Stop();

            // likesAndDislikes picks the sound, voice, particle set and heart effect. For Dislike,
            // Like and Supprise, a change in trust level or exp plays heartLv2, heartLv3 or
            // heartLv4. With no change, they play heartEx. No case matches other values, so none
            // of these effects play, but the wait below still runs.
            switch (m_giftGive.likesAndDislikes)
            {
                // きらい
                case Models.GiftGive.LikeType.Dislike:
                    SingletonComponent<SoundService>.Instance.PlaySe("_10110001");
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_cardInfo.cardId, 10160006L);
                    particle2.SetActive(true);
                    foreach (Transform trans in particle2.transform)
                    {
                        trans.GetComponent<ParticleSystem>().Play();
                    }
                    GauseCamera.gameObject.SetActive(true);

                    upCharImage.gameObject.SetActive(true);
                    // TweenA fades the alpha to 1 over 13/30 seconds, about 0.43 s, starting from
                    // the 0 set in Setup. The standing character is hidden so that this image
                    // takes its place.
                    Uween.TweenA.Add(upCharImage.gameObject, 13f / Constants.FlashFrameRate, 1f);

                    // レベルアップ演出
                    if (m_giftGive.card.trustLevel != m_cardInfo.trustLevel ||
                        m_giftGive.card.trustExp != m_cardInfo.trustExp)
                    {
                        heartLv2Lwf.gameObject.SetActive(true);
                        heartLv2Lwf.GotoAndPlay(1);
                    }
                    else
                    {
                        heartExLwf.gameObject.SetActive(true);
                        heartExLwf.GotoAndPlay(1);
                    }
                    uiCharacter.gameObject.SetActive(false);
                    break;
                // 激しく嫌い
                case Models.GiftGive.LikeType.Hate:
                    SingletonComponent<SoundService>.Instance.PlaySe("_10100001");
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_cardInfo.cardId, 10160007L);
                    particle1.SetActive(true);
                    foreach (Transform trans in particle1.transform)
                    {
                        trans.GetComponent<ParticleSystem>().Play();
                    }
                    // Hate is the one branch that keeps uiCharacter visible, with a sorrow face.
                    // It leaves the gauss camera and heart image off, and plays heartLv1 only when
                    // trust changed, with no heartEx fallback.
                    uiCharacter.ChangePattern(FacePattern.Sorrow);

                    // レベルアップ演出
                    if (m_giftGive.card.trustLevel != m_cardInfo.trustLevel ||
                        m_giftGive.card.trustExp != m_cardInfo.trustExp)
                    {
                        heartLv1Lwf.gameObject.SetActive(true);
                        heartLv1Lwf.GotoAndPlay(1);
                    }
                    break;

                // 好き
                case Models.GiftGive.LikeType.Like:
                    SingletonComponent<SoundService>.Instance.PlaySe("_10080001");
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_cardInfo.cardId, 10160005L);
                    particle3.SetActive(true);
                    foreach (Transform trans in particle3.transform)
                    {
                        trans.GetComponent<ParticleSystem>().Play();
                    }

                    GauseCamera.gameObject.SetActive(true);

                    upCharImage.gameObject.SetActive(true);
                    Uween.TweenA.Add(upCharImage.gameObject, 13f / Constants.FlashFrameRate, 1f);

                    // レベルアップ演出
                    if (m_giftGive.card.trustLevel != m_cardInfo.trustLevel ||
                        m_giftGive.card.trustExp != m_cardInfo.trustExp)
                    {
                        heartLv3Lwf.gameObject.SetActive(true);
                        heartLv3Lwf.GotoAndPlay(1);
                    }
                    else
                    {
                        heartExLwf.gameObject.SetActive(true);
                        heartExLwf.GotoAndPlay(1);
                    }
                    uiCharacter.gameObject.SetActive(false);
                    break;
                // 激しく好き
                case Models.GiftGive.LikeType.Supprise:
                    SingletonComponent<SoundService>.Instance.PlaySe("_10090001");
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_cardInfo.cardId, 10160004L);
                    particle4.SetActive(true);
                    foreach (Transform trans in particle4.transform)
                    {
                        trans.GetComponent<ParticleSystem>().Play();
                    }

                    GauseCamera.gameObject.SetActive(true);

                    upCharImage.gameObject.SetActive(true);
                    Uween.TweenA.Add(upCharImage.gameObject, 13f / Constants.FlashFrameRate, 1f);

                    // レベルアップ演出
                    if (m_giftGive.card.trustLevel != m_cardInfo.trustLevel ||
                        m_giftGive.card.trustExp != m_cardInfo.trustExp)
                    {
                        heartLv4Lwf.gameObject.SetActive(true);
                        heartLv4Lwf.GotoAndPlay(1);
                    }
                    else
                    {
                        heartExLwf.gameObject.SetActive(true);
                        heartExLwf.GotoAndPlay(1);
                    }

                    uiCharacter.gameObject.SetActive(false);
                    break;

            }


            // After about 1.83 s, this checks every frame until VOICE_01 has finished or the left
            // mouse button goes down. The first match stops the voice. It then opens the lottery
            // view when eventMessageInfo is present, or goes on to AnimeScene3.
            Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 55f / Constants.FlashFrameRate),
                () =>
                {
                    animStream = this.UpdateAsObservable()
                    .Where(_ => ((SingletonComponent<SoundService>.Instance.IsFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01)) || Input.GetMouseButtonDown(0)))
                    .Subscribe(_ =>
                    {
                        // Disposing on the first firing ends the per-frame check, so the lottery
                        // or AnimeScene3 follows once for each subscription.
                        if (animStream != null)
                        {
                            animStream.Dispose();
                            animStream = null;
                        }

                        SingletonComponent<SoundService>.Instance.StopSound(SoundService.AudioSourceChannel.VOICE_01);

                        // 抽選
                        if (m_giftGive.eventMessageInfo != null)
                        {
                            CardGiftLotteryView.Context context = new CardGiftLotteryView.Context();

                            context.closeWindow = OnCloseLotteryView;
                            context.messageInfo = m_giftGive.eventMessageInfo;

                            // The lottery view calls OnCloseLotteryView when it closes, which
                            // leads on to AnimeScene3.
                            SingletonComponent<ViewService>.Instance.AddView(context);
                        }
                        else
                        {
                            AnimeScene3();
                        }
                    });
                });


        }

        /// <summary>
        /// 演出シーン3
        /// </summary>
        private void AnimeScene3()
        {
            // 演出切り替え
            isUpTrustAnime = false;

            // Both cameras go off here. Setup turns the front camera back on once the gift list
            // has been fetched again.
            GauseCamera.gameObject.SetActive(false);
            FrontCamera.gameObject.SetActive(false);
            // For example, trust level 3 before and 4 after opens the level-up modal, with the old
            // card still in m_cardInfo. If the level is unchanged, the new card is adopted at once
            // and the gift list is fetched again.
            if (m_cardInfo.trustLevel < m_giftGive.card.trustLevel)
            {
                uiCharacter.gameObject.SetActive(true);
                CardGiftLevelUpView.Context context = new CardGiftLevelUpView.Context();

                context.beforeCardInfo = m_cardInfo;
                context.giftGive = m_giftGive;
                context.closeWindow = OnCloseLevelUpView;

                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
            else
            {
                m_cardInfo = m_giftGive.card;

                RpcService rpc = SingletonComponent<RpcService>.Instance;
                rpc.Call(Commands.CardGift.GetGift(),
                    (giftResult) =>
                    {
                        OnRpcCardGiftGetGift(giftResult);
                        Setup();
                    }
                );
            }


            // Touch blocking ends here in both branches, even while the level-up modal or the
            // fetch is still open.
            dummyPanel.SetActive(false);
        }

        /// <summary>
        /// アイテムアイコンクリック
        /// </summary>
        void OnClickGiftIcon(CollectionGiftIcon icon)
        {
            // The clicked icon is stored first, because OnCloseQuantityView reads its item id
            // later.
            m_selectIcon = icon;

            // isSelectQuentityFlg is set to true where it is declared, so a click opens the
            // quantity modal. The other branch sends a quantity of 1 straight away.
            if (isSelectQuentityFlg)
            {
                // 選択枠表示
                CardGiftSelectQuantityView.Context context = new CardGiftSelectQuantityView.Context();
                context.giftInfo = m_selectIcon.GetGiftInfo();
                context.closeWindow = OnCloseQuantityView;

                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
            else
            {
                // 贈与API
                dummyPanel.SetActive(true);

                RpcService rpc = SingletonComponent<RpcService>.Instance;
                rpc.Call(Commands.CardGift.GiveGift(m_cardInfo.cardSeqId, m_selectIcon.GetGiftInfo().itemId, 1),
                    (result) =>
                    {
                        OnRpcCardGiftGiveGift(result);
                    }
                );
            }
        }

        /// <summary>
        /// Shows the tooltip with the item name, placed at the icon's position plus toolThipOffset.
        /// </summary>
        void OnMouseEvent(CollectionGiftIcon icon)
        {
            itemToolthip.SetActive(true);
            toolthipText.text = icon.GetGiftInfo().itemName;
            itemToolthip.transform.position = icon.transform.position + toolThipOffset;
        }

        /// <summary>
        /// Hides the tooltip when the pointer leaves an icon.
        /// </summary>
        void OffMouseEvent()
        {
            itemToolthip.SetActive(false);
        }

        /// <summary>
        /// スキップ
        /// </summary>
        private void OnClickAnimeSkipButton()
        {
            // While the give effects run, skip schedules AnimeScene2 with a zero delay. During the
            // reaction, it stops the particles and then opens the lottery view or schedules
            // AnimeScene3. Outside both stages, the button does nothing.
            if (isSendAnimeFlg)
            {
                Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 0),
                () =>
                {
                    AnimeScene2();
                });
            }
            else if (isUpTrustAnime)
            {
                ParticleAllStop();

                // 抽選
                if (m_giftGive.eventMessageInfo != null)
                {
                    CardGiftLotteryView.Context context = new CardGiftLotteryView.Context();

                    context.closeWindow = OnCloseLotteryView;
                    context.messageInfo = m_giftGive.eventMessageInfo;

                    SingletonComponent<ViewService>.Instance.AddView(context);

                    Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 0f), null);

                }
                else
                {
                    Uween.FluentSyntax.Then(Uween.TweenNull.Add(gameObject, 0f),
                        () =>
                        {
                            AnimeScene3();
                        });
                }
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        void OnClickBackButton()
        {
            // The parent's callback runs before RemoveSelf, while this view still exists.
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow();
            }
            RemoveSelf();
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        void OnClickCloseButton()
        {
            // Leaves for the home view without calling m_onCloseWindow and without RemoveSelf.
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }

        /// <summary>
        /// 属性アイコン読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadJobIconLwf(LWF.Movie movieObj)
        {
            // Stops the movie as soon as it loads, so it waits for a later GotoAndPlay(1).
            jobIconLwf.Stop();
        }

        /// <summary>
        /// 親愛度読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadTrustGuageLwf(LWF.Movie movieObj)
        {
            trustGuageLwf.Stop();
        }

        /// <summary>
        /// 親愛度読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadSelectLwf(LWF.Movie movieObj)
        {
            selectLwf.Stop();
        }

        /// <summary>
        /// 親愛度Up1読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadHeart1Lwf(LWF.Movie movieObj)
        {
            // The heart movies are stopped after loading in the same way. AnimeScene2 starts one
            // of them according to the reaction type.
            heartLv1Lwf.Stop();
        }

        /// <summary>
        /// 親愛度Up2読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadHeart2Lwf(LWF.Movie movieObj)
        {
            heartLv2Lwf.Stop();
        }

        /// <summary>
        /// 親愛度Up3読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadHeart3Lwf(LWF.Movie movieObj)
        {
            heartLv3Lwf.Stop();
        }

        /// <summary>
        /// 親愛度Up4読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadHeart4Lwf(LWF.Movie movieObj)
        {
            heartLv4Lwf.Stop();
        }

        /// <summary>
        /// 親愛度UpEx読み込みコールバック
        /// </summary>
        /// <param name="movieObj"></param>
        private void OnLoadHeartExLwf(LWF.Movie movieObj)
        {
            // heartEx is started by AnimeScene2 when trust level and exp are both unchanged,
            // except in the Hate case.
            heartExLwf.Stop();
        }
    }
#pragma warning restore 0414
}
