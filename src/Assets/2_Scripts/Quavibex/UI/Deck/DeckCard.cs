/*
 * Renders one deck card. Setup copies a card model into the name, soul, level and experience
 * fields and the experience gauge, instantiates slot, generation, race and job icons under their
 * holders, and loads the character sprite. A single gray flag, decided from soul and location,
 * then switches every graphic to a grayscale material and the texts to gray, or back to the
 * defaults. The index and the card sequence id let an owning list find and select cards, and
 * SetSelectCard and SetUnselectCard tint only the character image.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace Quavibex
{
    public class DeckCard : MonoBehaviour
    {

        [SerializeField]
        private VerticalText charaNameText;

        [SerializeField]
        private Image charaImage;

        [SerializeField]
        private Text soulLabel;

        [SerializeField]
        private Text soulText;

        [SerializeField]
        private Text ExperienceText;

        [SerializeField]
        private Text lvLabel;

        [SerializeField]
        private Text lvText;

        [SerializeField]
        private GameObject slotImage;

        [SerializeField]
        private GameObject generationImage;

        [SerializeField]
        private GameObject typeImage;

        [SerializeField]
        private Image leaderImage;

        [SerializeField]
        private Material grayScaleMaterial;

        [SerializeField]
        private CardStateIcon cardStateIcon;

        [SerializeField]
        private GenerationIcon generationPrefab;

        [SerializeField]
        private GameObject raceObj;

        [SerializeField]
        private RaceIcon racePrefab;

        [SerializeField]
        private JobBasisIcon jobPrefab;

        [SerializeField]
        private JobSeniorDarkIcon jobDarkPrefab;

        [SerializeField]
        private JobSeniorHolyIcon jobHolyPrefab;

        [SerializeField]
        private SlotIcon slotPrefab;

        [SerializeField]
        private ExpGuage expGuage;

        [SerializeField]
        private Image expGuageImage;

        [SerializeField]
        private Image expGuageFrameImage;

        [SerializeField]
        private CardEffect cardEffect;



        /// <summary>
        /// Position in the owning deck; zero until SetIndex is called.
        /// </summary>
        private int index;

        private Models.Card info;


        public event System.Action<Models.Card, int, bool> onClickEvent;


        private void Awake()
        {
            index = 0;
        }


        /// <summary>
        /// Meant to run once per card object, because each call instantiates new icon children
        /// instead of reusing earlier ones.
        /// </summary>
        public void Setup(Models.Card info)
        {
            this.info = info;

            cardEffect.Setup(this.info);

            charaNameText.SetInputText(this.info.cardName);

            // Soul is shown as current over max: soul 3 and maxSoul 5 give "3/5".
            soulText.text = string.Format("{0}/{1}", this.info.soul, this.info.maxSoul);
            lvText.text = this.info.level.ToString();

            this.ExperienceText.text = this.info.exp.ToString();
            // The gauge receives progress within the current level: exp 150, startExp 100 and
            // nextExp 300 give 50 of 200.
            this.expGuage.SetExpInfo(this.info.exp - this.info.startExp, this.info.nextExp - this.info.startExp);


            bool isGrayScaleFlag = false;

            // Soul at zero or below takes priority over location and shows state texture "8".
            // Otherwise locations 2 to 7 show the texture named after the location number; both
            // cases gray the card, and any other location hides the icon.
            if(this.info.soul <= 0) {
                this.cardStateIcon.gameObject.SetActive(true);
                this.cardStateIcon.ChangeTexture("8");
                isGrayScaleFlag = true;
            }else if(this.info.location == 3
                || this.info.location == 2
                || this.info.location == 6
                || this.info.location == 5
                || this.info.location == 4)
            {
                this.cardStateIcon.gameObject.SetActive(true);
                this.cardStateIcon.ChangeTexture(this.info.location.ToString());
                isGrayScaleFlag = true;
            }
            else if(this.info.location == 7)
            {
                this.cardStateIcon.gameObject.SetActive(true);
                this.cardStateIcon.ChangeTexture(this.info.location.ToString());
                isGrayScaleFlag = true;
            }
            else
            {
                this.cardStateIcon.gameObject.SetActive(false);
                isGrayScaleFlag = false;
            }

            // アイコンの設定
            SlotIcon slot = Instantiate(slotPrefab);
            // The icons are parented with worldPositionStays false, so they take the holder's
            // local layout.
            slot.ChangeTexture(this.info.slot.ToString());
            slot.transform.SetParent(this.slotImage.transform, false);

            GenerationIcon generation = Instantiate(generationPrefab);
            generation.ChangeTexture(this.info.generation.ToString().ToString());
            generation.transform.SetParent(this.generationImage.transform, false);

            RaceIcon race = Instantiate(racePrefab);
            race.transform.SetParent(this.raceObj.transform, false);
            race.ChangeTexture(info.tribe.ToString());

            // At most one law or chaos indicator is shown: the law branch runs first and sets
            // isDisplay, so a card with both shows law only.
            bool heldLaw = false;
            bool heldChaos = false;
            bool isDisplay = false;
            heldLaw = 0 < this.info.law ? true : false;
            heldChaos = 0 < this.info.chaos ? true : false;

            // Rank 1 uses the basic job icon with a number overlay, rank 2 uses a holy or dark
            // senior icon without numbers, and any other rank gets no job icon.
            if (this.info.jobRank == 1)
            {
                JobBasisIcon job = Instantiate(jobPrefab);
                job.transform.SetParent(typeImage.transform, false);

                job.ChangeTexture(this.info.jobId.ToString());

                if (heldLaw)
                {
                    job.SetHolyNum(this.info.law, this.info.maxLaw);
                    isDisplay = true;
                }
                if (heldChaos && !isDisplay)
                {
                    job.SetDarkNum(this.info.chaos, this.info.maxChaos);
                    isDisplay = true;
                }
                job.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

                // The job icon is grayed here because it exists only inside this branch and the
                // shared block below does not reach it.
                job.SetGrayScale(isGrayScaleFlag);
            }
            else if (this.info.jobRank == 2)
            {
                // A rank-2 card with neither law nor chaos above zero gets no job icon.
                if (heldLaw)
                {
                    JobSeniorHolyIcon job = Instantiate(jobHolyPrefab);
                    job.transform.SetParent(typeImage.transform, false);

                    job.ChangeTexture(this.info.jobId.ToString());

                    isDisplay = true;

                    job.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

                    job.Image.material = isGrayScaleFlag ? grayScaleMaterial : null;
                }
                if (heldChaos && !isDisplay)
                {
                    JobSeniorDarkIcon job = Instantiate(jobDarkPrefab);
                    job.transform.SetParent(typeImage.transform, false);

                    job.ChangeTexture(this.info.jobId.ToString());

                    isDisplay = true;

                    job.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

                    job.Image.material = isGrayScaleFlag ? grayScaleMaterial : null;
                }
            }

            if (this.info.leader == true) {
                this.leaderImage.gameObject.SetActive(true);
            } else {
                this.leaderImage.gameObject.SetActive(false);
            }

            // The sprite is returned directly by the asset bundle service, using the path derived
            // from the card id.
            charaImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(this.info.cardId));

            // Setting a Graphic's material to null falls back to Unity's default UI material,
            // which undoes the grayscale.
            if (!isGrayScaleFlag)
            {
                charaImage.material = null;
                this.expGuageImage.material = null;
                this.expGuageFrameImage.material = null;
                slot.Image.material = null;
                generation.Image.material = null;
                this.soulLabel.color = Color.white;
                this.soulText.color = Color.white;
                this.ExperienceText.color = Color.white;
                this.lvLabel.color = Color.white;
                this.lvText.color = Color.white;
                this.charaNameText.SetGrayScale(false);
                this.leaderImage.material = null;
                race.Image.material = null;
            }
            else
            {
                charaImage.material = grayScaleMaterial;
                this.expGuageImage.material = grayScaleMaterial;
                this.expGuageFrameImage.material = grayScaleMaterial;
                slot.Image.material = grayScaleMaterial;
                generation.Image.material = grayScaleMaterial;
                this.soulLabel.color = Color.gray;
                this.soulText.color = Color.gray;
                this.ExperienceText.color = Color.gray;
                this.lvLabel.color = Color.gray;
                this.lvText.color = Color.gray;
                this.charaNameText.SetGrayScale(true);
                this.leaderImage.material = grayScaleMaterial;
                race.Image.material = grayScaleMaterial;
            }
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        public int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// Lets a caller find this card by the model's cardSeqId rather than by its index.
        /// </summary>
        public bool CheckCardSeqIndex(long seqIndex)
        {
            return info.cardSeqId == seqIndex;
        }

        /// <summary>
        /// Selection changes only the character image's color, separately from the grayscale
        /// material, so a grayed card can also be tinted.
        /// </summary>
        public void SetSelectCard()
        {
            charaImage.color = Color.gray;
        }

        public void SetUnselectCard()
        {
            charaImage.color = Color.white;
        }

        
    }
}
