/*
 * Shows one bed slot in pavilion management and turns the slot's Bed data into visible objects,
 * button states and events. Setup reads bedStatus and picks the layout. SetBedImage rebuilds the
 * bed graphic and SetCard rebuilds the card details, and later calls such as ChangeRecovery reuse
 * both. A card can be placed or taken off only while bedStatus is 0: SetFreeBedCard and UpdateCard
 * place it, RemoveCard and OnRemoveClick clear it, and GetBedData and UpdateBedData move the card
 * together with its selectCardIndex as a BedData. The button clicks subscribed in Awake go through
 * private handlers to the public events. Setup must run before any method that reads the stored
 * bed.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using static Quavibex.Models.FacilityPavilion;
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 館管理用ベッドクラス
    /// </summary>
    public class PavilionManagementBed : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// 館情報ボタンクリックイベント
        /// </summary>
        public event Action<bool, int, int> onClickCardEvent;

        /// <summary>
        /// 開放ボタンクリックイベント
        /// </summary>
        public event Action<Bed> onClickReleaseEvent;

        /// <summary>
        /// 外すボタンクリックイベント
        /// </summary>
        public event Action<Card, int, int> onClickRemoveEvent;

        /// <summary>
        /// レベルアップクリックイベント
        /// </summary>
        public event Action<Bed, int> onClickLeUpEvent;

        /// <summary>
        /// 館情報ボタン
        /// </summary>
        [SerializeField]
        private GameObject bedCardObject;

        /// <summary>
        /// 館情報ボタン
        /// </summary>
        [SerializeField]
        private Button bedCardButton;

        /// <summary>
        /// ベッド本体
        /// </summary>
        [SerializeField]
        private GameObject bedLvUpObject;

        /// <summary>
        /// ベッドレベルアップボタン
        /// </summary>
        [SerializeField]
        private Button bedLvUpButton;

        /// <summary>
        /// 外すボタン
        /// </summary>
        [SerializeField]
        private Button removeButton;

        /// <summary>
        /// 空き枠グラフィック
        /// </summary>
        [SerializeField]
        private Image freeImage;

        /// <summary>
        /// パラメータオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject paramObject;

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject selectObject;

        /// <summary>
        /// マウスオーバーオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject mouseOver;

        /// <summary>
        /// グレーオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject grayObject;

        /// <summary>
        /// 名前
        /// </summary>
        [SerializeField]
        private VerticalText cardNameText;

        /// <summary>
        /// 館Lv
        /// </summary>
        [SerializeField]
        private Text cardLvText;

        /// <summary>
        /// 魂
        /// </summary>
        [SerializeField]
        private Text soulText;

        /// <summary>
        /// ベッドタイプ
        /// </summary>
        [SerializeField]
        private Text bedTypeText;

        /// <summary>
        /// ベッドLv
        /// </summary>
        [SerializeField]
        private Text bedLvText;

        /// <summary>
        /// 開放ボタン
        /// </summary>
        [SerializeField]
        private Button releaseButton;

        /// <summary>
        /// ベッド画像オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject bedImageGameObject;

        /// <summary>
        /// ベッド画像：串
        /// </summary>
        [SerializeField]
        private Sprite normalBedSprite;

        /// <summary>
        /// ベッド画像：銀串
        /// </summary>
        [SerializeField]
        private Sprite silverBedSprite;

        /// <summary>
        /// ベッド画像：金串
        /// </summary>
        [SerializeField]
        private Sprite goldBedSprite;

        /// <summary>
        /// LockIcon
        /// </summary>
        [SerializeField]
        private LockIcon lockIcon;

        /// <summary>
        /// メイン使用
        /// </summary>
        [SerializeField]
        private GameObject mainCardIcon;

        /// <summary>
        /// 世代オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject generationObject;

        /// <summary>
        /// GenerationIcon
        /// </summary>
        [SerializeField]
        private GenerationIcon generationIcon;

        /// <summary>
        /// RaceIcon
        /// </summary>
        [SerializeField]
        private RaceIcon raceIcon;

        /// <summary>
        /// タイプ画像
        /// </summary>
        [SerializeField]
        private GameObject typeImage;

        /// <summary>
        /// 番内Prefab
        /// </summary>
        [SerializeField]
        private JobBasisIcon jobPrefab = null;

        /// <summary>
        /// 上級闇Prefab
        /// </summary>
        [SerializeField]
        private JobSeniorDarkIcon jobDarkPrefab = null;

        /// <summary>
        /// 上級光Prefab
        /// </summary>
        [SerializeField]
        private JobSeniorHolyIcon jobHolyPrefab = null;

        /// <summary>
        /// Prefab that SetBedImage instantiates under bedImageGameObject for bedStatus 0; its
        /// texture key is the bed level as a string.
        /// </summary>
        [SerializeField]
        private BedIcon bedFreePrefab = null;

        /// <summary>
        /// Prefab that SetBedImage instantiates for bedStatus 1, scaled to 0.6 and offset by 10,10,
        /// with its animation keyed by the bed level.
        /// </summary>
        [SerializeField]
        private BedLwf bedRecoveryPrefab = null;

        /// <summary>
        /// Prefab that SetBedImage instantiates for bedStatus 2, with the same scale and offset as
        /// the status 1 prefab.
        /// </summary>
        [SerializeField]
        private BedLwf bedCompletePrefab = null;

        /// <summary>
        /// Given the current card at the end of Setup, UpdateCard and RemoveCard, so it receives
        /// null while the slot holds no card.
        /// </summary>
        [SerializeField]
        private CardEffect cardEffect = null;

        /// <summary>
        /// 試用アイコン
        /// </summary>
        [SerializeField]
        private GameObject provisionalIcon;

        /// <summary>
        /// グレースケールフラグ
        /// </summary>
        private bool isGrayScale;

        /// <summary>
        /// 座席情報
        /// </summary>
        private Bed bed;

        /// <summary>
        /// カード情報
        /// </summary>
        private Card card;

        /// <summary>
        /// 座標番号
        /// </summary>
        private int index;

        /// <summary>
        /// 選択時のカード番号
        /// </summary>
        private int selectCardIndex;

        /// <summary>
        /// 選択状態
        /// </summary>
        private bool isSelect;

        /// <summary>
        /// マウスオーバー
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// 状態
        /// </summary>
        private int roomStatus = 0;


        /// <summary>
        /// 座席種類
        /// </summary>
        private BedType eBedType;

        /// <summary>
        /// ベッド状態
        /// </summary>
        public enum BedType
        {
            /// <summary>ロック中</summary>
            LOCK,
            /// <summary>まだ設置していない</summary>
            EMPTY,
            /// <summary>設置中</summary>
            SET
        }
        
        /// <summary>
        /// Start method;
        /// </summary>
        private void Awake()
        {
            // Until Setup and UpdateCard replace them, -1 in index and selectCardIndex means no
            // slot number and no selected card number are known yet.
            isGrayScale = false;
            index = -1;
            selectCardIndex = -1;
            isSelect = false;
            // Each button click goes to a private handler, which calls the matching public event
            // only when that event has subscribers.
            ObservableExtensions.Subscribe(bedCardButton.OnClickAsObservable(), x => OnCardClick());
            ObservableExtensions.Subscribe(bedLvUpButton.OnClickAsObservable(), x => OnLvUpClick());
            ObservableExtensions.Subscribe(releaseButton.OnClickAsObservable(), x => OnReleaceClick());
            ObservableExtensions.Subscribe(removeButton.OnClickAsObservable(), x => OnRemoveClick());
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="index">番号</param>
        /// <param name="bed">ベッド情報</param>
        public void Setup(int roomStatus ,int maxLevel, int index, Bed bed)
        {
            // Kept because SetFreeBedCard accepts a card only when roomStatus is 0, and the status
            // 0 branch below uses it to gate level-up.
            this.roomStatus = roomStatus;

            // Card, selection and hover state are cleared first, so a reused slot carries no card
            // over from an earlier Setup; only statuses 1 and 2 load a card back from the bed.
            this.card = null;
            this.isSelect = false;
            this.isOverButton = false;
            this.selectCardIndex = -1;

            this.bed = bed;
            this.index = index;

            // The bed level text is written for every status, including -1.
            this.bedLvText.text = this.bed.bedLevel.ToString();

            // Hidden on every Setup; only UpdateCard and SetFreeBedCard show the remove button
            // again.
            this.removeButton.gameObject.SetActive(false);

            // bedStatus picks the layout: -1 shows only the release button, 0 shows an empty slot
            // with level-up, and 1 and 2 show the bed's card grayed out. Any other value leaves
            // the objects as they were, apart from the resets above.
            switch ( this.bed.bedStatus )
            {
                // Status -1 has no bed image, card or level-up object, and the release button is
                // its only interactable control.
                case -1:
                    this.freeImage.gameObject.SetActive(false);
                    this.bedImageGameObject.SetActive(false);

                    this.releaseButton.gameObject.SetActive(true);

                    this.bedCardObject.SetActive(false);

                    this.bedCardButton.interactable = false;
                    this.bedLvUpButton.interactable = false;
                    this.releaseButton.interactable = true;

                    this.bedLvUpObject.SetActive(false);

                    this.isGrayScale = false;

                    break;
                // Status 0 shows the free image and the level-up object; the card button stays
                // non-interactable until UpdateCard places a card.
                case 0:
                    this.bedLvUpObject.SetActive(true);
                    this.bedImageGameObject.SetActive(false);

                    this.releaseButton.gameObject.SetActive(false);

                    this.bedCardButton.interactable = false;
                    this.releaseButton.interactable = false;

                    this.bedCardObject.SetActive(false);
                    this.freeImage.gameObject.SetActive(true);

                    this.isGrayScale = false;
                    
                    // Level-up is enabled only when roomStatus is 0 and the bed is below maxLevel.
                    // For example, with maxLevel 3, bedLevel 2 enables it and bedLevel 3 disables
                    // it.
                    if( this.roomStatus == 0 )
                    {
                        this.bedLvUpButton.interactable = ( this.bed.bedLevel < maxLevel ) ? true : false;
                    }else
                    {
                         this.bedLvUpButton.interactable = false;
                    }
                    // bedImageGameObject was turned off just above, so the icon built here stays
                    // hidden until UpdateCard or SetFreeBedCard turns the container on.
                    this.SetBedImage();

                    break;
                // Status 1 takes the card from the bed and shows it behind the gray overlay, with
                // every button disabled.
                case 1:

                    this.card = this.bed.card;

                    this.bedLvUpObject.SetActive(true);
                    this.bedImageGameObject.SetActive(true);

                    this.releaseButton.gameObject.SetActive(false);

                    this.bedCardButton.interactable = false;
                    this.bedLvUpButton.interactable = false;
                    this.releaseButton.interactable = false;

                    this.bedCardObject.SetActive(true);
                    this.freeImage.gameObject.SetActive(false);

                    // Set before SetCard, which reads this flag to show grayObject. It also makes
                    // the pointer handlers return right after toggling mouseOver.
                    this.isGrayScale = true;

                    this.SetBedImage();
                    this.SetCard();

                    break;
                // Status 2 lays out the same as status 1; only SetBedImage differs, because it
                // builds the complete prefab.
                case 2:

                    this.card = this.bed.card;

                    this.bedLvUpObject.SetActive(true);
                    this.bedImageGameObject.SetActive(true);

                    this.releaseButton.gameObject.SetActive(false);

                    this.bedCardButton.interactable = false;
                    this.bedLvUpButton.interactable = false;
                    this.releaseButton.interactable = false;

                    this.bedCardObject.SetActive(true);
                    this.freeImage.gameObject.SetActive(false);

                    this.isGrayScale = true;

                    this.SetBedImage();
                    this.SetCard();

                    break;
                default:
                    break;
            }
            // For statuses -1 and 0 the card is null here, because the reset above cleared it.
            this.cardEffect.Setup(this.card);
        }

        /// <summary>
        /// Moves a status 1 bed to status 2 by setting bedStatus on the stored bed, then rebuilds
        /// the image and card, so the complete prefab replaces the recovery prefab. Any other
        /// status returns with nothing changed.
        /// </summary>
        public void ChangeRecovery()
        {
            if( this.bed.bedStatus != 1 )
            {
                return;
            }

            this.bed.bedStatus = 2;
            
            this.bedImageGameObject.SetActive(true);

            this.releaseButton.gameObject.SetActive(false);

            this.bedCardButton.interactable = false;
            this.bedLvUpButton.interactable = false;
            this.releaseButton.interactable = false;

            this.bedCardObject.SetActive(true);
            this.freeImage.gameObject.SetActive(false);

            this.isGrayScale = true;

            this.SetBedImage();
            this.SetCard();
        }

        /// <summary>
        /// 座席情報セット
        /// </summary>
        public void SetBedImage()
        {
            // Old children are destroyed first so repeated calls do not stack bed images. Unity
            // defers Destroy to the end of the frame, so the old and new children both exist for
            // the rest of this frame.
            foreach( Transform child in bedImageGameObject.transform )
            {
                GameObject.Destroy(child.gameObject);
            }
            
            // Only statuses 0, 1 and 2 build an image; status -1 leaves the container empty.
            switch( this.bed.bedStatus )
            {
                case 0:
                    var instantiateBedFreeIcon = GameObject.Instantiate(bedFreePrefab);
                    instantiateBedFreeIcon.transform.SetParent(bedImageGameObject.transform, false);
                    
                    // The level becomes the texture key; for example, bedLevel 2 passes "2".
                    instantiateBedFreeIcon.ChangeTexture(this.bed.bedLevel.ToString());
                    
                    break;
                
                case 1:
                    var instantiateBedRecoveryLwf = GameObject.Instantiate(bedRecoveryPrefab);
                    instantiateBedRecoveryLwf.transform.SetParent(bedImageGameObject.transform, false);

                    // Set after SetParent with worldPositionStays false, so the scale and position
                    // are relative to bedImageGameObject.
                    instantiateBedRecoveryLwf.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    instantiateBedRecoveryLwf.transform.localPosition = new Vector3(10f, 10f, 0f);
                    
                    instantiateBedRecoveryLwf.ChangeAnimation(this.bed.bedLevel.ToString());
                    break;

                case 2:
                    var instantiateBedCompleteLwf = GameObject.Instantiate(bedCompletePrefab);
                    instantiateBedCompleteLwf.transform.SetParent(bedImageGameObject.transform, false);

                    instantiateBedCompleteLwf.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    instantiateBedCompleteLwf.transform.localPosition = new Vector3(10f, 10f, 0f);
                    
                    instantiateBedCompleteLwf.ChangeAnimation(this.bed.bedLevel.ToString());

                    break;
            }

            // The type label is written only for levels 1 to 3; any other level keeps whatever
            // text was there before.
            switch( this.bed.bedLevel )
            {
                case 1:
                    this.bedTypeText.text = "蒲団";
                    break;

                case 2:
                    this.bedTypeText.text = "銀蒲団";
                    break;

                case 3:
                    this.bedTypeText.text = "金蒲団";
                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        /// Bed情報更新
        /// </summary>
        /// <param name="updateBedData">Bed Data</param>
        public void UpdateBedData( BedData updateBedData )
        {
            // GetBedData returns null for any status other than 0, and such data is ignored here.
            if(updateBedData == null)
            {
                return;
            }
            
            // UpdateCard also ignores the data unless this bed is at status 0.
            this.UpdateCard(updateBedData.card, updateBedData.selectCardIndex);
            
        }
        
        /// <summary>
        /// Places a card in a status 0 slot. The card field is assigned before the null check, so
        /// passing null clears it but leaves the display unchanged.
        /// </summary>
        public void UpdateCard(Card card, int selectCardIndex)
        {
            if( this.bed.bedStatus != 0 )
            {
                return;
            }

            this.card = card;

            if( this.card == null )
            {
                return;
            }

            // Hover and selection are reset for the new card; SetUnselectCard below also hides the
            // selection object.
            this.isOverButton = false;
            this.isSelect = false;

            this.removeButton.gameObject.SetActive(true);

            this.bedCardObject.SetActive(true);
            this.freeImage.gameObject.SetActive(false);

            this.bedImageGameObject.SetActive(true);

            // Keeps the caller's number for this card, which GetSelectCardIndex, GetBedData and
            // the remove event hand back later.
            this.selectCardIndex = selectCardIndex;

            // Only cards placed through this method make the card button clickable; Setup disables
            // it for statuses 1 and 2.
            this.bedCardButton.interactable = true;

            this.paramObject.SetActive(true);

            // SetCard reads isGrayScale as Setup left it, and status 0 sets it false, so a placed
            // card shows no gray overlay.
            this.SetCard();
            this.SetBedImage();
            this.SetUnselectCard();

            this.cardEffect.Setup(this.card);
        }

        /// <summary>
        /// カード情報設定
        /// </summary>
        public void SetCard()
        {
            // Nothing is drawn for an empty slot; the previous card text stays until a card is
            // set.
            if( this.card == null )
            {
                return;
            }


            this.cardNameText.SetInputText( card.cardName );

            // For example, level 12 gives "Lv. 12".
            this.cardLvText.text = $"Lv. {this.card.level.ToString()}";
            // Shows current and maximum soul; soul 3 and maxSoul 5 give "魂 3/5".
            this.soulText.text = $"魂 {this.card.soul.ToString()}/{this.card.maxSoul.ToString()}";
            this.provisionalIcon.SetActive(this.card.provisional);

            // The lock texture key is "1" for a locked card and "0" otherwise.
            this.lockIcon.ChangeTexture(this.card.locked ? "1" : "0");

            // The generation icon appears only for generation 2 or 3; 1, or any value above 3,
            // hides it.
            if( this.card.generation > 1 && this.card.generation <= 3 )
            {
                this.generationObject.SetActive(true);
                this.generationIcon.ChangeTexture(this.card.generation.ToString());
            }else
            {
                this.generationObject.SetActive(false);
            }

            this.raceIcon.ChangeTexture(this.card.tribe.ToString());

            this.mainCardIcon.SetActive(this.card.mainCard);
            
            // isCreated lets at most one law or chaos indicator be made. Law wins when both are
            // positive.
            bool isLaw = false;
            bool isChaos = false;
            bool isCreated = false;

            isLaw = ( this.card.law > 0 ) ? true : false;
            isChaos = ( this.card.chaos > 0 ) ? true : false;

            // Old job icons are cleared so each call leaves a single job icon under typeImage.
            foreach( Transform child in typeImage.transform )
            {
                GameObject.Destroy(child.gameObject);
            }

            // Rank 1 builds one basis icon showing the law count, or else the chaos count. Rank 2
            // builds a holy icon if law is positive, or else a dark icon if chaos is positive, and
            // nothing if neither is. Any other rank builds no icon.
            if( this.card.jobRank == 1 )
            {
                var instantiateJobBasis = GameObject.Instantiate(jobPrefab);
                instantiateJobBasis.transform.SetParent(typeImage.transform, false);

                instantiateJobBasis.ChangeTexture(this.card.jobId.ToString());
                
                if(isLaw == true)
                {
                    instantiateJobBasis.SetHolyNum(this.card.law, this.card.maxLaw);
                    
                    isCreated = true;
                }

                if(isChaos == true && isCreated == false)
                {
                    instantiateJobBasis.SetDarkNum(this.card.chaos, this.card.maxChaos);
                    
                    isCreated = true;
                }
            }
            else if( this.card.jobRank == 2 )
            {
                
                if(isLaw == true)
                {
                    var instantiateHolyJob = GameObject.Instantiate(jobHolyPrefab);
                    instantiateHolyJob.transform.SetParent(typeImage.transform, false);
                    
                    instantiateHolyJob.ChangeTexture(this.card.jobId.ToString());

                    isCreated = true;
                }

                if(isChaos == true && isCreated == false)
                {
                    var instantiateDarkJob = GameObject.Instantiate(jobDarkPrefab);
                    instantiateDarkJob.transform.SetParent(typeImage.transform, false);
                    
                    instantiateDarkJob.ChangeTexture(this.card.jobId.ToString());
                    
                    isCreated = true;
                }
            }
            
            // The card button's sprite is loaded from an asset bundle by the card's id.
            this.bedCardButton.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(this.card.cardId), BundleCacheLevel.MIN);

            // The gray overlay follows isGrayScale, which is true only for statuses 1 and 2.
            if(this.isGrayScale == true)
            {
                this.grayObject.SetActive(true);
            }else
            {
                this.grayObject.SetActive(false);
            }
        }

        /// <summary>
        /// カード外し
        /// </summary>
        public void RemoveCard()
        {
            // Only a status 0 slot can be emptied. bedImageGameObject and the remove button are
            // left as they are; OnRemoveClick hides the remove button itself.
            if( this.bed.bedStatus != 0 )
            {
                return;
            }

            this.card = null;
            this.isSelect = false;
            this.selectCardIndex = -1;

            this.bedCardObject.SetActive(false);
            this.freeImage.gameObject.SetActive(true);
            this.bedCardButton.interactable = false;

            // cardEffect is given null, matching the empty slot.
            this.cardEffect.Setup(this.card);
        }

        #region "アウトゲーム用処理"
        /// <summary>
        /// Accepts a card only when the bed is at status 0, roomStatus is 0 and the slot has no
        /// card, and returns whether it was placed. A second call for the same slot returns false
        /// because a card is now set.
        /// </summary>
        public bool SetFreeBedCard(Card card, int cardIndex)
        {
            bool ret = false;

            if( this.bed.bedStatus == 0 && roomStatus == 0 && this.card == null )
            {
                this.removeButton.gameObject.SetActive(true);

                this.bedImageGameObject.SetActive(true);

                this.UpdateCard(card, cardIndex);
                this.SetBedImage();

                ret = true;
            }

            return ret;
        }

        public bool GetSelect()
        {
            return this.isSelect;
        }

        public void SetIndex( int index )
        {
            this.index = index;
        }

        public int GetSelectCardIndex()
        {
            return this.selectCardIndex;
        }

        /// <summary>
        /// Only this method sets isSelect to true; Setup, UpdateCard, RemoveCard and
        /// SetUnselectCard clear it.
        /// </summary>
        public void SetSelectCard()
        {
            this.isSelect = true;
            this.selectObject.SetActive(true);
        }

        public void SetUnselectCard()
        {
            this.isSelect = false;
            this.selectObject.SetActive(false);
        }

        public Card GetCardData()
        {
            return this.card;
        }

        /// <summary>
        /// カードが選択されているかをチェック.
        /// </summary>
        /// <returns>カードがあり、かつ空き枠の場合はTRUE、他はFALSE</returns>
        public bool CheckSelectBedCard()
        {
            // True only for a status 0 slot that currently holds a card.
            bool ret = false;

            if( this.bed.bedStatus == 0 && this.card != null )
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns the slot index given to Setup or SetIndex, not selectCardIndex.
        /// </summary>
        public int GetCardIndex()
        {
            return this.index;
        }

        /// <summary>
        /// Gives a snapshot only for status 0; its card may be null when the slot is empty.
        /// </summary>
        public BedData GetBedData()
        {
            if( this.bed.bedStatus != 0 )
            {
                return null;
            }

            return new BedData{ card = this.card, selectCardIndex = this.selectCardIndex };
        }

        /// <summary>
        /// True only once the bed has reached status 2, through Setup or ChangeRecovery.
        /// </summary>
        public bool CheckRecoveryEnd()
        {
            return ( this.bed.bedStatus == 2 ) ? true : false;
        }

        #endregion "アウトゲーム用処理"

        #region "ボタン実行処理"
        
        /// <summary>
        /// カードクリック
        /// </summary>
        private void OnCardClick()
        {
            // Sends the current isSelect, selectCardIndex and slot index. The selection object is
            // matched to isSelect but isSelect is not changed here, so the subscriber decides
            // through SetSelectCard or SetUnselectCard.
            if( this.onClickCardEvent == null )
            {
                return;
            }
            this.selectObject.SetActive( this.isSelect );
            this.onClickCardEvent( this.isSelect, this.selectCardIndex, this.index );
        }
        
        /// <summary>
        /// レベルアップクリックイベント
        /// </summary>
        private void OnLvUpClick()
        {
            if( this.onClickLeUpEvent == null )
            {
                return;
            }

            // Sends the stored bed and slot index; the level-up button is interactable only under
            // the status 0 rules in Setup.
            this.onClickLeUpEvent( this.bed, this.index );
        }
        
        /// <summary>
        /// 開放クリック処理
        /// </summary>
        private void OnReleaceClick()
        {
            if( this.onClickReleaseEvent == null )
            {
                return;
            }

            // The release button is interactable only for bedStatus -1.
            this.onClickReleaseEvent( this.bed );
        }
		
        /// <summary>
        /// 外すクリック処理
        /// </summary>
        private void OnRemoveClick()
        {
            // The card and its number are captured before RemoveCard, because RemoveCard sets them
            // to null and -1. If the bed is not at status 0, RemoveCard does nothing and the event
            // still sends the current card.
            this.removeButton.gameObject.SetActive(false);

            var selectCardIndex = this.selectCardIndex;
            var removedCard = this.card;

            this.RemoveCard();

            if( this.onClickRemoveEvent == null )
            {
                return;
            }

            // The event receives the card and number that were taken off, together with the slot
            // index.
            this.onClickRemoveEvent( removedCard, this.index, selectCardIndex );
        }

        #endregion "ボタン実行処理"

        #region "入力関連"

        /// <summary>
        /// ポインターエンター
        /// </summary>
        /// <param name="eventData">Event Data</param>
        public void OnPointerEnter( PointerEventData eventData )
        {
            // mouseOver is shown on every enter, before the gray and selection checks, so those
            // checks only decide whether isOverButton changes.
            this.mouseOver.SetActive(true);

            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isSelect == true )
            {
                return;
            }

            if( this.isOverButton == true )
            {
                return;
            }

            this.isOverButton = true;
        }

        /// <summary>
        /// ポインターエグジット
        /// </summary>
        /// <param name="eventData">Event Data</param>
        public void OnPointerExit( PointerEventData eventData )
        {
            // mouseOver is hidden on every exit; isOverButton is cleared only for a slot that is
            // not gray and not selected.
            this.mouseOver.SetActive(false);

            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isSelect == true )
            {
                return;
            }

            if( this.isOverButton == false )
            {
                return;
            }

            this.isOverButton = false;
        }
        
        /// <summary>
        /// ポインター上げ
        /// </summary>
        /// <param name="eventData">Event Data</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // Acts only when IsSP returns true; it then hides mouseOver and clears isOverButton
            // under the same checks as OnPointerExit.
            if( ConfigService.Instance.General.IsSP() == false )
            {
                return;
            }

            this.mouseOver.SetActive(false);

            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isSelect == true )
            {
                return;
            }

            if( this.isOverButton == false )
            {
                return;
            }

            this.isOverButton = false;
        }

        #endregion "入力関連"


        /// <summary>
        /// Snapshot of a status 0 slot's card and selectCardIndex, made by GetBedData and applied
        /// by UpdateBedData.
        /// </summary>
        public class BedData
        {
            public Card card;
            public int selectCardIndex;
        }
    }
}
