/*
 * Fills one character slot from a Card. A locked slot shows only the lock object, an open slot
 * with no card shows the empty image, and a card shows its icon, level, soul, race, generation,
 * job icon, lock sprite and card effect. Setup can be called again for a new card: job icons under
 * typeImage are destroyed and rebuilt each time. The slot's button click is passed on through
 * onClickButtonEvent, and CompOniwaban switches the slot to its completed state.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// 拠点施設カードアサインウインドウの、キャラ欄を操作するクラス
    /// </summary>
    public class FacilityCharaData : MonoBehaviour
    {
        #region define

        [SerializeField]
        private Button charaButton;

        //キャラアイコンオブジェクト
        [SerializeField]
        private GameObject charaObject;

        //キャラクターアイコンのセット
        [SerializeField]
        private Image charaImage;

        //レベル表示
        [SerializeField]
        private Text levelText;

        //魂ゲージ
        [SerializeField]
        private Text soulText;

        //空き用アイコン
        [SerializeField]
        private GameObject EmptyImage;

        //ロック画像
        [SerializeField]
        private Image cardLockImage;

        [SerializeField]
        private GameObject stageObject;

        [SerializeField]
        private Image stageImage;

        [SerializeField]
        private GameObject lockGameObject;

        [SerializeField]
        private RaceIcon raceIcon;

        [SerializeField]
        private GenerationIcon generationIcon;

        [SerializeField]
        private GameObject typeImage;

        [SerializeField]
        JobBasisIcon jobPrefab;

        [SerializeField]
        JobSeniorDarkIcon jobDarkPrefab;

        [SerializeField]
        JobSeniorHolyIcon jobHolyPrefab;

        [SerializeField]
        Sprite lockOffSprite;

        [SerializeField]
        Sprite lockOnSprite;

        [SerializeField]
        private Sprite playingSprite;

        [SerializeField]
        private Sprite completeSprite;

        [SerializeField]
        private CardEffect cardEffect;

        [SerializeField]
        GameObject provisionalIcon;

        //解放されているか
        private bool islock;

        private Card card;

        #endregion define

        #region functions

        public event Action onClickButtonEvent;

        private void Awake()
        {
            // Subscribed once in Awake, so listeners are attached to onClickButtonEvent rather
            // than to the button itself.
            charaButton.OnClickAsObservable().Subscribe( _ => this.OnButtonClick() );
        }

        /// <summary>
        /// islock marks a slot that is not yet open, not a locked card (that is card.locked).
        /// isButton false disables clicks and shows the stage object.
        /// </summary>
        public void Setup( Card card, bool islock, bool isButton = true)
        {
            this.islock = islock;
            this.card = card;

            charaButton.interactable = isButton;
            
            // stageObject is checked for null, so a slot with no stage object assigned skips this
            // block, including the sprite change.
            if (stageObject != null)
            {
                // The stage object is visible only when the button is disabled. When the button is
                // enabled, the object is hidden but its sprite is reset to playingSprite.
                stageObject.SetActive(!isButton);
                if (isButton)
                {
                    stageImage.sprite = playingSprite;
                }
            }

            // In the locked branch cardEffect.Setup is not called, so the card effect keeps
            // whatever state it had before.
            if( this.islock )
            {
                charaObject.SetActive( false );
                EmptyImage.SetActive( false );
                lockGameObject.SetActive( true );
            }
            else
            {
                // charaObject is turned on here and turned off again in the empty-slot branch
                // below.
                charaObject.SetActive( true );
                lockGameObject.SetActive( false );

                if( this.card != null )
                {
                    EmptyImage.SetActive( false );
                    charaImage.gameObject.SetActive(true);

                    // The provisional marker follows the card's provisional flag on every Setup.
                    provisionalIcon.SetActive(this.card.provisional);

                    //Image画像セット
                    charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetCardIconLPath(this.card.cardId),
                        BundleCacheLevel.MIN,
                        false
                        );

                    //lv表示
                    levelText.text = string.Format( "Lv {0}", this.card.level.ToString() );

                    //魂表示
                    soulText.text = string.Format( "魂 {0}/{1}", this.card.soul.ToString(), this.card.maxSoul.ToString() );

                    raceIcon.ChangeTexture( this.card.tribe.ToString() );
                    generationIcon.ChangeTexture( this.card.generation.ToString() );

                    // A card counts as holy when law is above 0 and as dark when chaos is above 0.
                    // When both are above 0, holy wins, because _isOniwaban is set by the holy
                    // branch first and blocks the dark branch.
                    bool _holyType = false;
                    bool _darkType = false;
                    bool _isOniwaban = false;
                    
                    _holyType = ( 0 < this.card.law ) ? true : false;
                    _darkType = ( 0 < this.card.chaos ) ? true : false;

                    // Icons from a previous Setup are removed so that repeated calls do not stack
                    // job icons.
                    foreach( Transform _child in typeImage.transform )
                        Destroy( _child.gameObject );

                    // Rank 1 always gets a basis icon, with at most one number shown. For example,
                    // law 3 and chaos 2 show only the law count against maxLaw. Rank 2 gets a holy
                    // or dark senior icon only if law or chaos is above 0. Any other rank gets no
                    // job icon.
                    if( this.card.jobRank == 1 )
                    {
                        JobBasisIcon _jobIcon = Instantiate( jobPrefab ) as JobBasisIcon;
                        _jobIcon.transform.SetParent( typeImage.transform, false );
                        _jobIcon.ChangeTexture( this.card.jobId.ToString() );

                        if( _holyType )
                        {
                            _jobIcon.SetHolyNum( this.card.law, this.card.maxLaw );
                            _isOniwaban = true;
                        }
                        if( _darkType )
                        {
                            if( !_isOniwaban )
                            {
                                _jobIcon.SetDarkNum( this.card.chaos, this.card.maxChaos );
                                _isOniwaban = true;
                            }
                        }
                        // Job icons are scaled to 0.6 of their size in x and y.
                        _jobIcon.transform.localScale = new Vector3( 0.6f, 0.6f, 1 );
                    }
                    else if( this.card.jobRank == 2)
                    {
                        if( _holyType )
                        {
                            JobSeniorHolyIcon _jobIcon = Instantiate( jobHolyPrefab ) as JobSeniorHolyIcon;
                            _jobIcon.transform.SetParent( typeImage.transform, false );
                            _jobIcon.ChangeTexture( this.card.jobId.ToString() );
                            _isOniwaban = true;
                            _jobIcon.transform.localScale = new Vector3( 0.6f, 0.6f, 1 );
                        }
                        if( _darkType )
                        {
                            if( !_isOniwaban )
                            {
                                JobSeniorDarkIcon _jobIcon = Instantiate( jobDarkPrefab ) as JobSeniorDarkIcon;
                                _jobIcon.transform.SetParent( typeImage.transform, false );
                                _jobIcon.ChangeTexture( this.card.jobId.ToString() );
                                _isOniwaban = true;
                                _jobIcon.transform.localScale = new Vector3( 0.6f, 0.6f, 1 );
                            }
                        }
                    }

                    // Shows the card's own lock state, which is separate from the slot's islock.
                    if( this.card.locked )
                    { 
                        cardLockImage.sprite = lockOnSprite;
                    }
                    else
                    {
                        cardLockImage.sprite = lockOffSprite;
                    }
                }
                else
                {
                    EmptyImage.SetActive( true );
                    charaObject.SetActive( false );
                }

                // Runs for both a card and an empty open slot, so cardEffect.Setup also receives
                // null.
                cardEffect.Setup( this.card );

            }

        }

        /// <summary>
        /// Shows the stage object with completeSprite (when one is assigned) and disables the
        /// button, whatever Setup set last.
        /// </summary>
        public void CompOniwaban()
        {
            if( stageObject != null )
            {
                stageObject.SetActive(true);
                stageImage.sprite = completeSprite;
            }
            charaButton.interactable = false;
        }

        #endregion

        #region private methods

        private void OnButtonClick()
        {
            // The click is dropped when no listener is attached.
            if( onClickButtonEvent == null )
            {
                return;
            }

            onClickButtonEvent();
        }

        #endregion

        #region inspector event methods
        #endregion

    }
}
