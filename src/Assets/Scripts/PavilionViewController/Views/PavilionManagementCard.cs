/*
 * Shows one card tile in the pavilion management list and reports clicks on it. UpdateCard, which
 * Setup calls, stores the Card and uses its location and soul to decide whether the tile is
 * clickable and grayed. SetParameter then rebuilds the texts, job icon, badges and materials.
 * SetInactive lets a caller disable tiles that are not gray, and OnClick passes the card, index
 * and selection flag to onClickEvent only when the tile is neither gray nor inactive. The caller
 * sets selection with SetSelectCard and SetUnselectCard, and the pointer handlers toggle a
 * mouse-over object. Setup must run before CheckCardSeqIndex or a click, which both read the
 * stored card.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 館管理用カード情報
    /// </summary>
    public class PavilionManagementCard : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Event
        /// </summary>
        public event Action<Card, int, bool> onClickEvent;

        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        private Button cardButton;

        /// <summary>
        /// Lvテキスト
        /// </summary>
        [SerializeField]
        private Text lvText;

        /// <summary>
        /// 魂テキスト
        /// </summary>
        [SerializeField]
        private Text soulText;

        /// <summary>
        /// 画像
        /// </summary>
        [SerializeField]
        private Image charaImage;

        /// <summary>
        /// タイプ画像
        /// </summary>
        [SerializeField]
        private GameObject typeImage;

        /// <summary>
        /// マウスオーバーオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject mouseOver;

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject selectGameObject;

        /// <summary>
        /// マスターマーク
        /// </summary>
        [SerializeField]
        private Image mainCardIcon;

        /// <summary>
        /// RaceIcon
        /// </summary>
        [SerializeField]
        private RaceIcon raceIcon;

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
        /// ロック表示用
        /// </summary>
        [SerializeField]
        private GameObject lockObject;

        /// <summary>
        /// LockIcon
        /// </summary>
        [SerializeField]
        private LockIcon lockIcon;

        /// <summary>
        /// 状態Icon
        /// </summary>
        [SerializeField]
        private GameObject stateObject;

        /// <summary>
        /// CardStateIcon
        /// </summary>
        [SerializeField]
        private CardStateIcon stateIcon;

        /// <summary>
        /// 部隊表示用
        /// </summary>
        [SerializeField]
        private GameObject deckObject;

        /// <summary>
        /// Squad Icon
        /// </summary>
        [SerializeField]
        private SquadIcon deckIcon;

        /// <summary>
        /// グレースケールマテリアル
        /// </summary>
        [SerializeField]
        private Material grayScaleMaterial;

        /// <summary>
        /// 試用カードマーク
        /// </summary>
        [SerializeField]
        private Sprite provisionalSprite;

        /// <summary>
        /// カードエフェクト
        /// </summary>
        [SerializeField]
        private CardEffect cardEffect = null;

        /// <summary>
        /// 試用表示用
        /// </summary>
        private GameObject provisionalIcon;

        /// <summary>
        /// 座標番号
        /// </summary>
        private int index;
        
        /// <summary>
        /// 選択
        /// </summary>
        private bool isSelect;

        /// <summary>
        /// マウスオーバー用
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// グレースケール用
        /// </summary>
        private bool isGrayScale;

        /// <summary>
        /// 非アクティブ用
        /// </summary>
        private bool isInactive;

        /// <summary>
        /// 情報
        /// </summary>
        private Card info;

        /// <summary>
        /// Start method;
        /// </summary>
        private void Awake()
        {
            // index stays 0 until SetIndex is called, so tiles that never get SetIndex all report
            // 0 in onClickEvent.
            this.isSelect = false;
            this.isInactive = false;
            this.isGrayScale = false;
            this.index = 0;
            // Button clicks are routed to OnClick, which applies the gray, inactive and subscriber
            // checks.
            ObservableExtensions.Subscribe(this.cardButton.OnClickAsObservable(), x => this.OnClick());
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="info">情報</param>
        public void Setup(Card info)
        {
            // Setup does exactly what UpdateCard does.
            this.UpdateCard(info);
        }

        /// <summary>
        /// 情報更新
        /// </summary>
        /// <param name="info">情報</param>
        public void UpdateCard(Card info)
        {
            // Stored first because cardEffect, the switch and SetParameter all read it.
            this.info = info;

            this.cardEffect.Setup(this.info);

            // Gray state, the selection object and hover are reset before they are recomputed.
            // isSelect and isInactive keep their previous values.
            this.isGrayScale = false;
            this.selectGameObject.SetActive(false);
            this.isOverButton = false;

            // Each location from 2 to 7 disables the button, shows the state icon keyed by the
            // location number and grays the tile; for example, location 4 uses key "4".
            switch(this.info.location)
            {
                case 2:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                case 3:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                case 4:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                case 5:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                case 6:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                case 7:
                    this.cardButton.interactable = false;
                    this.stateObject.SetActive(true);
                    this.stateIcon.ChangeTexture(this.info.location.ToString());
                    this.isGrayScale = true;
                    break;

                // Any other location depends on soul. Below maxSoul the tile is clickable, and at
                // soul 0 or less it also shows a state icon with key "8". At or above maxSoul it
                // is disabled and grayed with no state icon. For example, 0/5 is clickable with
                // the icon, 3/5 is clickable without it, and 5/5 is grayed.
                default:
                    if( this.info.maxSoul > this.info.soul )
                    {
                        this.cardButton.interactable = true;

                        if( this.info.soul <= 0)
                        {
                            this.stateObject.SetActive(true);
                            this.stateIcon.ChangeTexture("8");
                        }else
                        {
                            this.stateObject.SetActive(false);
                        }
                    }
                    else
                    {
                        this.stateObject.SetActive(false);
                        this.cardButton.interactable = false;
                        this.isGrayScale = true;
                    }
                    break;
            }

            // The computed gray state chooses the materials and text colors in SetParameter.
            this.SetParameter(this.isGrayScale);
        }
        
        /// <summary>
        /// 選択非アクティブ設定
        /// </summary>
        /// <param name="isInactive">非アクティブフラグ</param>
        public void SetInactive(bool isInactive)
        {
            // Gray tiles ignore this call, so SetInactive(false) cannot re-enable a tile that
            // UpdateCard disabled.
            if( this.isGrayScale == true )
            {
                return;
            }

            this.isInactive         = isInactive;

            this.selectGameObject.SetActive(false);
            this.isOverButton       = false;
            // The button is the reverse of the flag. SetParameter gets isInactive, so an inactive
            // tile is drawn with gray materials while isGrayScale stays false.
            this.cardButton.interactable = !isInactive;
           
            this.SetParameter(this.isInactive);
        }
        
        /// <summary>
        /// パラメータ更新
        /// </summary>
        /// <param name="isGrayScale">グレースケールフラグ</param>
        private void SetParameter(bool isGrayScale)
        {
            // Rebuilds the whole tile on each call; level 12 gives "Lv 12".
            this.lvText.text = $"Lv {this.info.level.ToString()}";
            this.soulText.text = $"魂 {this.info.soul.ToString()}/{this.info.maxSoul.ToString()}";

            // Old job icons are removed; Unity defers Destroy to the end of the frame.
            this.DestroyObject();

            bool isLaw = false;
            bool isChaos = false;
            bool isCreated = false;


            // When both law and chaos are positive, isCreated below makes law win.
            isLaw = ( this.info.law > 0 ) ? true : false;
            isChaos = ( this.info.chaos > 0 ) ? true : false;
            
            if( this.info.jobRank == 1 )
            {
                var instantiateJobBasis = GameObject.Instantiate(jobPrefab);
                instantiateJobBasis.transform.SetParent(typeImage.transform, false);

                instantiateJobBasis.ChangeTexture(this.info.jobId.ToString());
                
                if(isLaw == true)
                {
                    instantiateJobBasis.SetHolyNum(this.info.law, this.info.maxLaw);
                    
                    isCreated = true;
                }

                if(isChaos == true && isCreated == false)
                {
                    instantiateJobBasis.SetDarkNum(this.info.chaos, this.info.maxChaos);
                    
                    isCreated = true;
                }
                
                // The basis icon is scaled to 0.6 and grayed through its own SetGrayScale; the
                // senior icons below get the gray material set directly.
                instantiateJobBasis.transform.localScale = new Vector3(0.6f,0.6f,1f);
                instantiateJobBasis.SetGrayScale(isGrayScale);
            }
            else if( this.info.jobRank == 2 )
            {
                
                if(isLaw == true)
                {
                    var instantiateHolyJob = GameObject.Instantiate(jobHolyPrefab);
                    instantiateHolyJob.transform.SetParent(typeImage.transform, false);
                    
                    instantiateHolyJob.ChangeTexture(this.info.jobId.ToString());

                    isCreated = true;
                    
                    instantiateHolyJob.transform.localScale = new Vector3(0.6f,0.6f,1f);
                    // A null material puts the image back on its default material.
                    instantiateHolyJob.Image.material = (isGrayScale == true) ? this.grayScaleMaterial : null;
                }

                if(isChaos == true && isCreated == false)
                {
                    var instantiateDarkJob = GameObject.Instantiate(jobDarkPrefab);
                    instantiateDarkJob.transform.SetParent(typeImage.transform, false);
                    
                    instantiateDarkJob.ChangeTexture(this.info.jobId.ToString());
                    
                    isCreated = true;
                    
                    instantiateDarkJob.transform.localScale = new Vector3(0.6f,0.6f,1f);
                    instantiateDarkJob.Image.material = (isGrayScale == true) ? this.grayScaleMaterial : null;
                }
            }

            this.lockIcon.ChangeTexture(this.info.locked ? "1" : "0");
            
            if( this.info.generation > 1 && this.info.generation <= 3 )
            {
                this.generationObject.SetActive(true);
                this.generationIcon.ChangeTexture(this.info.generation.ToString());
            }else
            {
                this.generationObject.SetActive(false);
            }

            this.mainCardIcon.gameObject.SetActive(this.info.mainCard);
            this.raceIcon.ChangeTexture(this.info.tribe.ToString());
            
            //試用カード対応
            Image provisionalImage = null;
            // The provisional badge is made at runtime, so the old one is destroyed on each call
            // to keep duplicates from building up.
            if(this.provisionalIcon != null)
            {
                GameObject.Destroy(this.provisionalIcon);
                this.provisionalIcon = null;
            }
            if(this.info.provisional == true)
            {
                this.provisionalIcon = new GameObject("ProvisionalIcon");
                provisionalImage = provisionalIcon.AddComponent<Image>();
                this.provisionalIcon.transform.SetParent(charaImage.transform, false);
                provisionalImage.sprite = this.provisionalSprite;
                provisionalImage.SetNativeSize();
                // Placed at 26, -36 (since -144/4 is -36) relative to charaImage.
                this.provisionalIcon.transform.localPosition = new Vector3(26f, (-144f/4f), 0f);
            }
            
            //部隊表記
            if(this.info.deckIndex > -1)
            {
                // Shown for deckIndex 0 or above. The zero-based index is shown one-based, so
                // deckIndex 0 uses key "1"; -1 hides the squad icon.
                this.deckObject.SetActive(true);
                this.deckIcon.ChangeTexture((this.info.deckIndex+1).ToString());
            }else
            {
                this.deckObject.SetActive(false);
            }
            
            // The card art is loaded from an asset bundle by the card's id.
            this.charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(this.info.cardId), BundleCacheLevel.MIN);

            // Every badge image gets the gray material. mainCardIcon is changed only while it is
            // active, so a hidden one keeps its earlier material.
            if( isGrayScale == true )
            {
                this.charaImage.material = this.grayScaleMaterial;

                this.lvText.color = Color.gray;
                this.soulText.color = Color.gray;
                this.deckIcon.Image.material = this.grayScaleMaterial;
                this.generationIcon.Image.material = this.grayScaleMaterial;
                this.lockIcon.Image.material = this.grayScaleMaterial;
                if(this.mainCardIcon.gameObject.activeSelf == true)
                {
                    this.mainCardIcon.material = this.grayScaleMaterial;
                }
                this.raceIcon.Image.material = this.grayScaleMaterial;
                if(provisionalImage != null)
                {
                    provisionalImage.material = this.grayScaleMaterial;
                    //グレーアウト
                }
            }
            else
            {
                // Null materials and white text restore the normal look after an earlier gray
                // pass.
                this.charaImage.material = null;

                this.lvText.color = Color.white;
                this.soulText.color = Color.white;
                this.deckIcon.Image.material = null;
                this.generationIcon.Image.material = null;
                this.lockIcon.Image.material = null;
                if(this.mainCardIcon.gameObject.activeSelf == true)
                {
                    this.mainCardIcon.material = null;
                }
                this.raceIcon.Image.material = null;
                if(provisionalImage != null)
                {
                    provisionalImage.material = null;
                }
            }
        }

        /// <summary>
        /// Jobアイコンを全破棄
        /// </summary>
        private void DestroyObject()
        {
            // Clears every child of typeImage, where only the job icons from SetParameter are
            // parented.
            foreach( Transform child in typeImage.transform )
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        
        /// <summary>
        /// index情報登録
        /// </summary>
        /// <param name="index">番号</param>
        public void SetIndex(int index)
        {
            this.index = index;
        }
        
        /// <summary>
        /// カードのシリアルIDチェック
        /// </summary>
        /// <param name="seqIndex">シリアルID</param>
        /// <returns></returns>
        public bool CheckCardSeqIndex(long seqIndex)
        {
            // Matches by cardSeqId, so it can find this tile for a given card instance.
            return this.info.cardSeqId == seqIndex;
        }
        
        /// <summary>
        /// 選択オン
        /// </summary>
        public void SetSelectCard()
        {
            // Nothing else in this class sets isSelect to true; only SetUnselectCard clears it.
            this.isSelect = true;
            this.selectGameObject.SetActive(true);
        }

        /// <summary>
        /// 選択オフ
        /// </summary>
        public void SetUnselectCard()
        {
            this.isSelect = false;
            this.selectGameObject.SetActive(false);
        }

        /// <summary>
        /// クリック
        /// </summary>
        private void OnClick()
        {
            // Clicks on gray or inactive tiles, or with no subscribers, are dropped. The current
            // isSelect is passed as it is, and the tile does not toggle itself.
            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isInactive == true )
            {
                return;
            }

            if( this.onClickEvent == null )
            {
                return;
            }

            this.onClickEvent( this.info, this.index, this.isSelect );
        }

        /// <summary>
        /// ポインターエンター
        /// </summary>
        /// <param name="eventData">Event Data</param>
        public void OnPointerEnter( PointerEventData eventData )
        {
            // mouseOver is shown on every enter; the checks below only decide whether isOverButton
            // changes.
            this.mouseOver.SetActive(true);

            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isInactive == true )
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
            // mouseOver is hidden on every exit, before the same checks used in OnPointerEnter.
            this.mouseOver.SetActive(false);

            if( this.isGrayScale == true )
            {
                return;
            }

            if( this.isInactive == true )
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

            if( this.isInactive == true )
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




    }
}
