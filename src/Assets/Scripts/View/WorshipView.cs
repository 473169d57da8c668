/*
 * Runs the shrine room screen: on load it fetches the Furniture bundle, reads map settings over
 * RPC into the player's rooms and the room-opening needs, loads the current room's background,
 * then sets up the grid, portrait and room button list. roomType chooses between the player's
 * rooms and a visited friend's rooms, each with its own index, and the player's grid state is
 * copied back into rooms before leaving a room. Side menu codes from WorshipTransition open the
 * shop, visit or extension popups or act on the grid. Update runs a small scene state machine for
 * the view mode slide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class WorshipView : ViewBase
    {
        /// <summary> 定数. </summary>
        public static class Constants
        {
            /// <summary> 読み込み中のシーン. </summary>
            public const int SceneLoad = 0;
            /// <summary> 通常時のシーン. </summary>
            public const int SceneNormal = 1;
            /// <summary> プレビュー演出中のシーン. </summary>
            public const int ScenePreViewAnimation = 2;
            /// <summary> プレビュー時のシーン. </summary>
            public const int ScenePreView = 3;

            /// <summary> 自分の部屋. </summary>
            public const int RoomTypeMyRoom = 0;
            /// <summary> 友達の部屋. </summary>
            public const int RoomTypeFriendRoom = 1;

            /// <summary> プレビュー演出のフレーム. </summary>
            public const int FramePreView = 20;
            /// <summary> プレビュー演出の移動距離. </summary>
            public const int MovePreView = 20;
        }
        
        /// <summary> 背景. </summary>
        [SerializeField] private RawImage backGroundImage;

        /// <summary> グリッド. </summary>
        [SerializeField] public GameObject grid;

        /// <summary> 戻るボタン. </summary>
        [SerializeField] public Button returnButton;

        /// <summary> ヘッダー. </summary>
        [SerializeField] public GameObject headerObj;

        /// <summary> タイトル. </summary>
        [SerializeField] public GameObject title;

        /// <summary> アイテム操作パネル. </summary>
        [SerializeField] private WorshipOperation operation;

        /// <summary> サイドメニュー. </summary>
        [SerializeField] private GameObject sidemenu;
        /// <summary> マテリアル. </summary>
        [SerializeField] private Material material;
        /// <summary> ベース部分の土台. </summary>
        [SerializeField] private WorshipBaseMath baseMathPrefab;
        /// <summary> 神殿グリッド. </summary>
        [SerializeField] private WorshipGrid worshipGrid;
        /// <summary> サイドメニューのボタンリスト. </summary>
        [SerializeField] private WorshipRoomButtonList worshipButtonList;

        /// <summary> キャラ画像. </summary>
        [SerializeField] private Image charaImage;

        /// <summary> キャラ名. </summary>
        [SerializeField] private Text charaNameText;

        /// <summary>
        /// Side menu whose onClickEvent codes reach OnClickTransitionButton; its room type is
        /// changed together with this view's in ChangeRoomType.
        /// </summary>
        [SerializeField] private WorshipTransition worshipTransition;

        /// <summary> 呼び出しバナー. </summary>
        [SerializeField] private EventBanner eventBanner;

        // Model関連.
        // 自分の部屋
        private List<Room> rooms;
        // 友達の部屋
        private FreindData friendData;
        // 床に配置中の家具.
        private List<Figurine> carpets;
        // 床に配置中の家具.
        private List<Figurine> furnitures;
        // 現在のシーン.
        private int scene;

        // Fade処理関連.
        private int count = 0;
        /// <summary>
        /// Per-frame slide offset: +20 while entering the view mode and -20 while leaving;
        /// UpdatePreViewAnimation uses its sign to choose the next scene.
        /// </summary>
        private int movePreView = 0;

        // 背景関連.
        private long backGroundId = 0;

        // 選択しているルームの番号.
        private int roomNumber;
        /// <summary>
        /// Index into friendData.rooms, kept apart from roomNumber and reset to 0 each time a
        /// friend's rooms are shown.
        /// </summary>
        private int friendRoomNumber;

        /// <summary> RoomTypeMyRoom:0, RoomTypeFriendRoom:1. </summary>
        private int roomType;

        // 開放に必要なMagic等のModel群.
        private OpenNeedData openNeedData;

        #region ViewDelegate

        /// <summary>
        /// roomType is set first because GetBackGround reads it; the steps run in this order
        /// because each later step uses data loaded by an earlier one.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            roomType = Constants.RoomTypeMyRoom;

            // ロード
            AssetBundleService aseetService = SingletonComponent<AssetBundleService>.Instance;
            // The unifier's Wait blocks until the Furniture bundle load finishes, before any RPC
            // or grid work starts.
            using (CoroutineUnifier unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
            {
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("Furniture", null));
                yield return unifier.Wait();
            }

            // マップの設定取ってくる.
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // CallWait fills the response object, so its result is read only after the yield;
            // OnRpcMapSettings must run before GetBackGround and Initialized, which both index
            // rooms.
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.Palace.GetMapSettings(), responce);
            OnRpcMapSettings(responce.result);

            // 背景読み込み.
            yield return StartCoroutine(GetBackGround());

            // Buttonの設定系.
            returnButton.OnClickAsObservable().Subscribe(_ => OnClickReturnButton());
            // Subscribed with +=, once per load; the handler switches on
            // WorshipTransition.Constants codes.
            this.worshipTransition.onClickEvent += OnClickTransitionButton;

            // When the tutorial service is not marked already done, each status entry with
            // tutorial id 30 opens the tutorial modal, and closing that modal reports completion
            // of id 30.
            if (!SingletonComponent<TutorialService>.Instance.already)
            {
                SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
                {
                    if (i.tutorialId == 30)
                    {
                        var tutorialContext = new WorshipTutorialView.Context();
                        tutorialContext.onCloseEvent += OnClickTutorialCloseButton;
                        SingletonComponent<ViewService>.Instance.AddModalView(tutorialContext);
                    }
                });
            }

            // Only the first banner with dispId 1 is shown: the loop waits for its SetInfo and
            // then breaks, and with no match the banner object's active state is left as it is.
            if (null != SingletonComponent<UserService>.Instance.status.eventBanners)
            {
                for(var i = 0; i < SingletonComponent<UserService>.Instance.status.eventBanners.Count; ++i)
                {
                    // 神殿用の呼び出しバナーを取ってくる. 
                    if(SingletonComponent<UserService>.Instance.status.eventBanners[i].dispId == 1)
                    {
                        eventBanner.gameObject.SetActive(true);
                        // バナーの情報をセット.
                        yield return eventBanner.SetInfo(SingletonComponent<UserService>.Instance.status.eventBanners[i]);
                        break;
                    }
                }
            }

            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10050001", "_10060001", "_10070001" });

            // Initialized runs last, so the portrait, grid and button list see the rooms parsed
            // from the RPC.
            Initialized();
        }

        /// <summary>
        /// Plays the main theme whenever the view is added.
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // 音楽再生
            var soundS = SingletonComponent<SoundService>.Instance;
            soundS.Play(BgmKeys.MainTheme, string.Empty, 0f);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// MapSettingRpcを読み込む.
        /// </summary>
        private void OnRpcMapSettings(JsonObject result)
        {
            // 自分の神殿のデータを取ってくる.
            this.rooms = new List<Room>();
            // A missing room_data leaves rooms empty, which Initialized and GetBackGround treat as
            // having no current room (null).
            var roomData = result.dictionary.GetObject("room_data");
            if (null != roomData)
            {
                roomData.collection.ForEach(i =>
                {
                    var room = new Room(i.dictionary);
                    this.rooms.Add(room);
                });
            }

            // 神殿ページオープン条件.
            var openNeed = result.dictionary.GetObject("open_need_data");
            // Kept for the extension popup; OnClickExtensionOkButton replaces it with the popup's
            // updated values.
            this.openNeedData = new OpenNeedData(openNeed.dictionary);
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialized()
        {
            // 初期化.
            charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(SingletonComponent<UserService>.Instance.status.mainCardId), BundleCacheLevel.MIN);
            charaNameText.text = SingletonComponent<UserService>.Instance.status.nickName;

            // roomNumber starts at 0, so when rooms is empty the grid gets null rather than an
            // out-of-range index.
            var room = this.rooms.Count > this.roomNumber ? this.rooms[this.roomNumber] : null;

            // グリッドをセット.
            this.worshipGrid.Setup(room);

            // ボタンリストをセット.
            this.worshipButtonList.Setup(this.rooms, roomType, this.roomNumber, OnClickButton);
        }
        
        /// <summary>
        /// scene starts at 0 (SceneLoad); SceneLoad and SceneNormal do no per-frame work, and only
        /// the two view mode scenes call update methods.
        /// </summary>
        void Update()
        {
            // シーンごとの更新.
            switch (this.scene)
            {
                case Constants.SceneNormal:

                    break;
                case Constants.ScenePreViewAnimation:
                    UpdatePreViewAnimation();
                    break;
                case Constants.ScenePreView:
                    UpdatePreView();
                    break;
            }
        }
        
        /// <summary>
        /// プレビュー中の更新.
        /// </summary>
        private void UpdatePreView()
        {
            // プレビューから戻る.
            if (Input.GetMouseButton(0))
            {
                // プレビュー用のアニメーションに変える.
                this.count = 0;
                // GetMouseButton is true while button 0 is held; the reverse slide starts from
                // frame 0 with -20, undoing the entering slide.
                this.movePreView = -Constants.MovePreView;
                this.scene = Constants.ScenePreViewAnimation;
            }
        }

        /// <summary>
        /// アニメーション中の更新.
        /// </summary>
        private void UpdatePreViewAnimation()
        {
            // With movePreView at +20, each frame before count reaches 20 moves the return button,
            // header, title, button list and name up, the operation panel and transition down, the
            // side menu and portrait left, and the banner right. Twenty frames of 20 units give
            // 400 units, and the -20 pass moves each element back by the same 400, restoring the
            // layout.
            if (count < Constants.FramePreView)
            {
                var returnPos = returnButton.transform.localPosition;
                
                var operationPos = operation.transform.localPosition;

                var headerPos = headerObj.transform.localPosition;

                var titlePos = title.transform.localPosition;

                var sidemenuPos = sidemenu.transform.localPosition;

                var buttonListPos = worshipButtonList.transform.localPosition;

                var charaImagePos = charaImage.transform.localPosition;

                var charaNameTextPos = charaNameText.transform.localPosition;

                var transitionPos = worshipTransition.transform.localPosition;

                var eventBannbePos = eventBanner.transform.localPosition;

                returnPos.y += movePreView;
                operationPos.y -= movePreView;
                headerPos.y += movePreView;
                titlePos.y += movePreView;
                sidemenuPos.x -= movePreView;
                buttonListPos.y += movePreView;
                charaImagePos.x -= movePreView;
                charaNameTextPos.y += movePreView;
                transitionPos.y -= movePreView;
                eventBannbePos.x += movePreView;

                returnButton.transform.localPosition = returnPos;
                operation.transform.localPosition = operationPos;
                headerObj.transform.localPosition = headerPos;
                title.transform.localPosition = titlePos;
                sidemenu.transform.localPosition = sidemenuPos;
                worshipButtonList.transform.localPosition = buttonListPos;
                charaImage.transform.localPosition = charaImagePos;
                charaNameText.transform.localPosition = charaNameTextPos;
                worshipTransition.transform.localPosition = transitionPos;
                eventBanner.transform.localPosition = eventBannbePos;

                this.count++;
            }
            else
            {
                // A negative offset means the UI has slid back, so the loading light opened when
                // the view button was tapped is closed and the scene becomes SceneNormal; a
                // positive offset waits in ScenePreView for a press.
                if (this.movePreView < 0)
                {
                    // ロードを閉じる.
                    SingletonComponent<ModalService>.Instance.CloseLoadingLight(false);
                    this.scene = Constants.SceneNormal;
                }
                else
                {
                    this.scene = Constants.ScenePreView;
                }
            }
        }

        /// <summary>
        /// 背景の読み込み進行.
        /// </summary>
        private IEnumerator GetBackGround()
        {
            // Picks the current room from the list that roomType selects; an out-of-range index or
            // an unknown type gives null, which leaves the background texture unchanged.
            Room room = null;

            switch (roomType)
            {
                case Constants.RoomTypeMyRoom:
                    // データがあったら.
                    room = this.rooms.Count > this.roomNumber ? this.rooms[this.roomNumber] : null;
                    break;

                case Constants.RoomTypeFriendRoom:
                    // データがあったら.
                    room = this.friendData.rooms.Count > this.friendRoomNumber ? this.friendData.rooms[this.friendRoomNumber] : null;
                    break;
            }

            if (null == room) { yield break; }

            // backGroundId is stored before the load; the callback replaces the texture only when
            // the loaded image is non-null, and the texture is cached at BundleCacheLevel.MAX.
            this.backGroundId = room.backgroundId;

            // 背景画像を読み込む.
            yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath(this.backGroundId), image => 
            {
                // 画像が読み込めてたら.
                if (null != image)
                {
                    // 画像を設定.
                    backGroundImage.texture = image;
                }
            }, BundleCacheLevel.MAX, true);
        }

        /// <summary>
        /// マイルームの種類を変える.
        /// </summary>
        /// <param name="roomNumber"> ルーム番号. </param>
        private void ChangeRoom(int roomNumber)
        {
            // In the player's rooms, the grid's current data is written back into rooms at the old
            // index before moving, so edits survive switching; in a friend's rooms nothing is
            // written back.
            switch (this.roomType)
            {
                case Constants.RoomTypeMyRoom:

                    // 指定の値が変わってなければ処理をしない.
                    if (this.roomNumber == roomNumber) { return; }

                    // 今のデータを保存しておく.
                    if (this.rooms.Count <= this.roomNumber) { return; }
                    // Must run before roomNumber changes, or the edits would be stored under the
                    // new room's index.
                    this.rooms[this.roomNumber] = this.worshipGrid.GetRoomData();

                    // 値を適応する.
                    this.roomNumber = roomNumber;

                    // グリッドを更新.
                    this.worshipGrid.UpdateGrid(this.rooms[this.roomNumber]);
                    break;

                case Constants.RoomTypeFriendRoom:

                    // 指定の値が変わってなければ処理をしない.
                    if (this.friendRoomNumber == roomNumber) { return; }

                    // 範囲外なら処理をしない.
                    if (this.friendData.rooms.Count <= this.friendRoomNumber) { return; }

                    // 値を適応する.
                    this.friendRoomNumber = roomNumber;

                    // グリッドを更新.
                    this.worshipGrid.UpdateGrid(this.friendData.rooms[this.friendRoomNumber]);
                    break;
            }
        }

        /// <summary>
        /// 自分の部屋か友達の部屋かのタイプをチェンジ.
        /// </summary>
        /// <param name="roomType"></param>
        private IEnumerator ChangeRoomType(int roomType)
        {
            // 現在のタイプと違っていたら.
            if(this.roomType != roomType)
            {
                // Grid and side menu are told only on a real type change, but the background,
                // portrait, name and button list are reloaded on every call.
                this.roomType = roomType;
                this.worshipGrid.ChangeRoomType(this.roomType);
                this.worshipTransition.ChangeRoomType(this.roomType);
            }

            // 背景のロード.
            yield return StartCoroutine(GetBackGround());

            // タイプによって処理を変える.
            switch (this.roomType)
            {
                case Constants.RoomTypeMyRoom:
                    // 初期化.
                    charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(SingletonComponent<UserService>.Instance.status.mainCardId), BundleCacheLevel.MIN);
                    charaNameText.text = SingletonComponent<UserService>.Instance.status.nickName;

                    this.worshipButtonList.Setup(this.rooms, this.roomType, this.roomNumber);
                    // Returning to the player's rooms keeps roomNumber, so the room shown before
                    // the visit is restored from the saved rooms list.
                    this.worshipGrid.UpdateGrid(this.rooms[this.roomNumber]);
                    break;

                // Portrait and name come from the friend's data, and this branch expects the
                // friend to have at least one room.
                case Constants.RoomTypeFriendRoom:
                    // 初期化.
                    charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(this.friendData.cardId), BundleCacheLevel.MIN);
                    charaNameText.text = this.friendData.nickName;

                    // Every visit starts at the friend's first room, index 0.
                    this.friendRoomNumber = 0;
                    this.worshipButtonList.Setup(this.friendData.rooms, this.roomType, this.friendRoomNumber);
                    this.worshipGrid.UpdateGrid(this.friendData.rooms[this.friendRoomNumber]);
                    break;
            }
        }

        /// <summary>
        /// 戻るボタンをタップ.
        /// </summary>
        private void OnClickReturnButton()
        {
            // In a friend's rooms the return button goes back to the player's own rooms instead of
            // leaving; otherwise it changes to the facility view.
            if (roomType == Constants.RoomTypeFriendRoom) {
                StartCoroutine(ChangeRoomType(Constants.RoomTypeMyRoom));
            }
            else {
                SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
            }
        }

        /// <summary>
        /// ボタンをタップ.
        /// </summary>
        private void OnClickTransitionButton(int type)
        {
            // type is one of WorshipTransition.Constants; the grid cases call into worshipGrid
            // directly, and the others open modals or start the view mode.
            switch (type)
            {
                // 家具屋ボタンがタップされた.
                case WorshipTransition.Constants.ButtonTypeShop:
                    ShopView.Context shopContext = new ShopView.Context();
                    shopContext.tabType = 3;
                    SingletonComponent<ViewService>.Instance.AddModalView(shopContext);
                    break;

                // 全部置いてみるボタンがタップされた.
                case WorshipTransition.Constants.ButtonTypeAllReceipt:
                    worshipGrid.OnClickPutAllButton();
                    break;

                // 家具置きボタンがタップされた.
                case WorshipTransition.Constants.ButtonTypeSetFigurine:
                    worshipGrid.OnClickListButton();
                    break;

                // 訪問ボタンがタップされた.
                case WorshipTransition.Constants.ButtonTypeVisit:
                    // Confirming the visit popup leads to OnClickVisitConfirmButton, which
                    // switches to the friend's rooms; closing it does nothing.
                    WorshipRandomVisitPopUp.Context visitContext = new WorshipRandomVisitPopUp.Context();
                    visitContext.onCloseEvent += OnClickVisitCloseButton;
                    visitContext.onConfirmEvent += OnClickVisitConfirmButton;
                    SingletonComponent<ViewService>.Instance.AddModalView(visitContext);
                    break;

                // 鑑賞ボタンがタップされた.
                case WorshipTransition.Constants.ButtonTypeView:
                    // The loading light is closed only when the return slide ends; count 0 and +20
                    // start the slide that Update drives.
                    SingletonComponent<ModalService>.Instance.OpenLoadingLight();
                    count = 0;
                    movePreView = Constants.MovePreView;
                    scene = Constants.ScenePreViewAnimation;
                    break;
            }
        }

        private void OnClickTutorialCloseButton()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            // Reports completion of tutorial 30 with an empty result callback.
            rpc.Call(Commands.Tutorial.Complete(30), result =>
            {
            });
        }

        /// <summary>
        /// 訪問ポップアップのキャンセル.
        /// </summary>
        private void OnClickVisitCloseButton() { }

        /// <summary>
        /// 訪問ポップアップの確定.
        /// </summary>
        /// <param name="freindData"> フレンドの情報. </param>
        private void OnClickVisitConfirmButton(FreindData freindData)
        {
            // 自分の部屋ならば情報を一旦保存しておく.
            if (this.roomType == Constants.RoomTypeMyRoom)
            {
                // Only the player's own grid is saved; when already in a friend's rooms, the
                // friend's grid state is dropped.
                this.rooms[this.roomNumber] = this.worshipGrid.GetRoomData();
            }
            
            // フレンドのデータを受け取ってくる.
            this.friendData = freindData;

            // Started as a coroutine because ChangeRoomType waits for the background load.
            StartCoroutine(ChangeRoomType(Constants.RoomTypeFriendRoom));

        }

        /// <summary>
        /// ボタンがタップされた.
        /// </summary>
        /// <param name="index"> インデックス. </param>
        /// <param name="isLock"> ロック状態かどうか. </param>
        private void OnClickButton(int index, bool isLock)
        {
            // isLock comes from the room button list; locked buttons open the extension popup
            // instead of changing rooms.
            if (isLock == false) {
                ChangeRoom(index);
            }
            else {
                // 拡張確認のモーダルを開く.
                WorshipExtensionPopUp.Context context = new WorshipExtensionPopUp.Context();
                // On decision, the popup's callback replaces openNeedData, appends the new room
                // and rebuilds the button list, keeping the current roomNumber.
                context.data = this.openNeedData;
                context.onCloseEvent += OnClickExtensionCloseButton;
                context.onDecisionEvent += OnClickExtensionOkButton;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
        }

        /// <summary>
        /// 拡張ポップアップのキャンセル.
        /// </summary>
        private void OnClickExtensionCloseButton() { }

        /// <summary>
        /// 拡張ポップアップの確定.
        /// </summary>
        /// <param name="room"> 拡張したルーム. </param>
        /// <param name="openNeedData"> 拡張後必要命量. </param>
        private void OnClickExtensionOkButton(Room room, OpenNeedData openNeedData)
        {
            // 拡張後必要命量を適応.
            this.openNeedData = openNeedData;
            // 部屋を追加.
            this.rooms.Add(room);
            // ボタンリストを更新.
            this.worshipButtonList.Setup(this.rooms, this.roomType, this.roomNumber);
        }

        #endregion

        /// <summary>
        /// フレンドのデータ.
        /// </summary>
        public class FreindData
        {
            public List<Room> rooms;        // 部屋のリスト.
            public long cardId;             // メインのカードのID.
            public string nickName;         // プレイヤー名.

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            /// <param name="json"> Jsonデータ. </param>
            public FreindData(JsonObject json)
            {
                // rooms stays empty when room_data is missing.
                this.rooms = new List<Room>();
                var roomData = json.dictionary.GetObject("room_data");
                if (null != roomData)
                {
                    roomData.collection.ForEach(i =>
                    {
                        var room = new Room(i.dictionary);
                        this.rooms.Add(room);
                    });
                }

                // With user_data missing, cardId stays 0 and nickName stays null; with it present,
                // missing keys give 0 and an empty string.
                var userStatus = json.dictionary.GetObject("user_data");
                if (null != userStatus)
                {
                    this.cardId = userStatus.dictionary.GetValue("main_card_id", 0L);
                    this.nickName = userStatus.dictionary.GetValue("nickname", string.Empty);
                }
            }
        }

        /// <summary>
        /// モーダルのコンテキスト.
        /// </summary>
        public class Context : ViewContext { }

        /// <summary>
        /// 開放に必要な命量.
        /// </summary>
        public class OpenNeedData
        {
            public int maxRoomCount;        // 開放の上限数.
            public int openedRoomCount;     // 開放済み数.
            public int needMagic;           // 開放用の必要命量.
            
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            /// <param name="jsonObj"> Jsonデータ. </param>
            public OpenNeedData(JsonDictionary jsonObj)
            {
                // Each missing key yields 0; values are read as long and cast to int.
                this.maxRoomCount = (int)jsonObj.GetValue("max_room_count", 0L);
                this.openedRoomCount = (int)jsonObj.GetValue("opened_room_count", 0L);
                this.needMagic = (int)jsonObj.GetValue("need_magic", 0L);
            }
        }
    }
}
