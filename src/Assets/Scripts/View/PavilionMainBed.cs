/*
 * Draws one bed slot from a Bed model. A bedStatus of -1 shows the lock, 0 shows the empty image,
 * and any other status shows the occupying card. For a card, that means its icon, a state frame
 * prefab chosen by status and bed level, race and generation icons, level and soul text, a job
 * icon, and a lock frame sprite. Each Setup first destroys the frame prefabs left under
 * stateGameObject by the previous call. The card effect is then set up for every non-null bed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LWF;

namespace Quavibex
{
    public class PavilionMainBed : MonoBehaviour
    {
        [SerializeField] private GameObject charaObject;
        [SerializeField] private Image charaImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Text soulText;
        [SerializeField] private Image EmptyImage;
        [SerializeField] private Image cardLockImage;
        [SerializeField] private GameObject stateGameObject;
        [SerializeField] private GameObject lockGameObject;
        [SerializeField] private GameObject typeImage;
        [SerializeField] private JobBasisIcon jobPrefab;
        [SerializeField] private JobSeniorDarkIcon jobDarkPrefab;
        [SerializeField] private JobSeniorHolyIcon jobHolyPrefab;
        [SerializeField] private Sprite lockOffSprite;
        [SerializeField] private Sprite lockOnSprite;
        [SerializeField] private RaceIcon raceIcon;
        [SerializeField] private GenerationIcon generationIcon;
        [SerializeField] private CardEffect cardEffect;
        [SerializeField] private GameObject provisionalIcon;

        [SerializeField] private BedIcon bedFreePrefab;
        [SerializeField] private BedLwf bedRecoveryPrefab;
        [SerializeField] private BedLwf bedCompletePrefab;
        
        /// <summary>
        /// Set at the start of Setup. A null value stops Setup before any display changes.
        /// </summary>
        private Models.FacilityPavilion.Bed info;
        
        public static readonly string[] BedStatus =
        {
            "free",
            "recovery",
            "Completion",
        };

        #region Public Methods
        
        public void Setup(Models.FacilityPavilion.Bed info)
        {
            this.info = info;
            if(this.info == null){
                return;
            }
            // Clears the old state frame children so that only the frame for the current status
            // remains.
            this.DestroyBed();
            // 表示初期化
            if(this.info.bedStatus == -1){
                // A status of -1 is a locked slot, so only the lock object stays visible.
                this.charaObject.SetActive(false);
                this.EmptyImage.gameObject.SetActive(false);
                this.stateGameObject.gameObject.SetActive(false);
                this.lockGameObject.SetActive(true);
                

            }else{
                this.charaObject.SetActive(true);
                this.lockGameObject.SetActive(false);
                // 最初にベッドの状態で、中のリピート画像を決定する
                if(this.info.bedStatus != 0){
                    // Any non-zero status means a card occupies the bed, so info.card must be
                    // non-null from here on.
                    this.EmptyImage.gameObject.SetActive(false);
                    this.charaImage.gameObject.SetActive(true);
                    this.stateGameObject.gameObject.SetActive(true);

                    // Loads the card's large icon synchronously from the asset bundle service,
                    // using the card id.
                    this.charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(this.info.card.cardId), BundleCacheLevel.MIN, false);

                    // ベッドの表示状態に合わせて、枠部分の状態を変更
                    switch(this.info.bedStatus)
                    {
                        // The frame prefab is chosen by status: 0 gives the free icon, 1 the
                        // recovery animation and 2 the completion animation. Each is keyed by the
                        // bed level as a string and parented to stateGameObject without keeping
                        // world position.
                        case 0:
                            BedIcon bedFree = (BedIcon)Instantiate(this.bedFreePrefab);
                            bedFree.transform.SetParent(this.stateGameObject.transform, false);
                            bedFree.ChangeTexture(info.bedLevel.ToString());
                            break;
                        case 1:
                            BedLwf bedRecovery = (BedLwf)Instantiate(this.bedRecoveryPrefab);
                            bedRecovery.transform.SetParent(this.stateGameObject.transform, false);
                            bedRecovery.ChangeAnimation(info.bedLevel.ToString(), null);
                            break;
                        case 2:
                            BedLwf bedComplete = (BedLwf)Instantiate(this.bedCompletePrefab);
                            bedComplete.transform.SetParent(this.stateGameObject.transform, false);
                            bedComplete.ChangeAnimation(info.bedLevel.ToString(), null);
                            break;
                    }
                    // ベッドの情報更新

                    this.raceIcon.ChangeTexture(this.info.card.tribe.ToString());
                    this.generationIcon.ChangeTexture(this.info.card.generation.ToString());
                    this.provisionalIcon.SetActive(this.info.card.provisional);

                    this.levelText.text = string.Format("Lv {0}", this.info.card.level.ToString());
                    this.soulText.text = string.Format("魂 {0}/{1}", this.info.card.soul.ToString(), this.info.card.maxSoul.ToString());

                    bool isHoly = false;
                    bool isDark = false;
                    bool isAllReady = false;

                    // Positive law marks the card holy and positive chaos marks it dark. Holy wins
                    // when both hold, because isAllReady blocks the dark branch. For example, law
                    // 3 with chaos 2 shows only the holy count.
                    isHoly = (0 < this.info.card.law) ? true : false;
                    isDark = (0 < this.info.card.chaos) ? true : false;

                    // 職業っぽいものの処理
                    if(this.info.card.jobRank == 1){
                        // Job rank 1 uses the basic icon with a counter. Rank 2 uses a separate
                        // prefab for each alignment, and any other rank gets no job icon.
                        JobBasisIcon jobBase = (JobBasisIcon) Instantiate(this.jobPrefab);
                        jobBase.transform.SetParent(this.typeImage.transform, false);
                        jobBase.ChangeTexture(this.info.card.jobId.ToString());
                        if(isHoly){
                            jobBase.SetHolyNum(this.info.card.law, this.info.card.maxLaw);
                            isAllReady = true;
                        }

                        if(isDark && !isAllReady){
                            jobBase.SetDarkNum(this.info.card.chaos, this.info.card.maxChaos);
                            isAllReady = true;
                        }

                        // Shrinks the icon to 60% on X and Y to fit the slot.
                        jobBase.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

                    }else if(this.info.card.jobRank == 2){
                        if(isHoly){
                            JobSeniorHolyIcon jobHoly = (JobSeniorHolyIcon) Instantiate(this.jobHolyPrefab);
                            jobHoly.transform.SetParent(this.typeImage.transform, false);
                            jobHoly.ChangeTexture(this.info.card.jobId.ToString());
                            isAllReady = true;

                            jobHoly.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                        }

                        if(isDark && !isAllReady)
                        {
                            JobSeniorDarkIcon jobDark = (JobSeniorDarkIcon) Instantiate(this.jobDarkPrefab);
                            jobDark.transform.SetParent(this.typeImage.transform, false);
                            jobDark.ChangeTexture(this.info.card.jobId.ToString());
                            isAllReady = true;

                            jobDark.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                        }
                    }
                    // ロックされているかどうかのフラグを見て、枠部分の色を変更
                    if(this.info.card.locked){
                        this.cardLockImage.sprite = this.lockOnSprite;
                    }else{
                        this.cardLockImage.sprite = this.lockOffSprite;
                    }




                }else{
                    // A status of 0 is an empty bed, so the character and state objects are
                    // hidden.
                    this.EmptyImage.gameObject.SetActive(true);
                    this.charaObject.SetActive(false);
                    this.stateGameObject.gameObject.SetActive(false);
                }
            }

            // Runs for locked and empty beds as well as occupied ones, with whatever card the
            // model holds.
            this.cardEffect.Setup(this.info.card);
        }
                private void DestroyBed()
        {
            // Unity's Destroy takes effect at the end of the frame, so removing children while
            // iterating over the transform does not disturb the loop.
            foreach (Transform bed in this.stateGameObject.transform)
            {
                Destroy(bed.gameObject);
            }
        }

        #endregion
    }
}
