/*
 * Shows one card in the sale confirmation list. Setup stores the card, loads its small icon sprite
 * into the frame image, and rebuilds the job icon under jobIconBase. The kind of job icon depends
 * on jobRank and on whether law or chaos is positive, and the created object is kept so
 * GetAllImage can return the frame image together with the job icon's images. Pointer enter and
 * exit are forwarded to the callbacks installed with SetEventMouseOver and SetEventMouseOut, and
 * the line number given to SetLine is only stored and returned.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class CardSaleCheckSaleCard : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image cardFrame;
        /// <summary>
        /// The card given to Setup. It is passed to the mouse-over callback and read by every icon
        /// method, so Setup has to run before GetAllImage.
        /// </summary>
        private Card m_cardInfo;
        private int m_line;
        /// <summary>
        /// The job icon object made by the last SetJobIcon call; GetAllImage reads its images from
        /// here.
        /// </summary>
        private GameObject m_jobIcon;
        [SerializeField]
        private GameObject jobIconBase;
        /// <summary>
        /// Local scale given to each created job icon, so it is drawn at half size inside
        /// jobIconBase.
        /// </summary>
        private Vector2 JobIconScale = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;

        private event Action<Card, CardSaleCheckSaleCard> m_eventMouseOver;

        private event Action m_eventMouseOut;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The callback is optional; when none is set, the pointer event is ignored.
            if (this.m_eventMouseOver != null)
            {
                this.m_eventMouseOver(this.m_cardInfo, this);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.m_eventMouseOut != null)
            {
                this.m_eventMouseOut();
            }
        }

        public void Setup(Card card)
        {
            this.m_cardInfo = card;
            this.cardFrame.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(this.m_cardInfo.cardId), BundleCacheLevel.MIN, false);
            this.SetJobIcon();
        }

        public List<Image> GetAllImage()
        {
            List<Image> list = new List<Image>();
            list.Add(this.cardFrame);
            // A rank 1 icon is a JobBasisIcon whose images sit on its child objects, so each
            // child's Image is collected. Any other rank takes the Image on the icon object
            // itself.
            if (this.m_cardInfo.jobRank == 1L)
            {
                foreach (Transform child in this.m_jobIcon.transform)
                {
                    list.Add(child.GetComponent<Image>());
                }
            }
            else
            {
                list.Add(this.m_jobIcon.GetComponent<Image>());
            }
            return list;
        }

        public int GetLine()
        {
            return this.m_line;
        }

        private void SetJobIcon()
        {
            // Icons from an earlier Setup are destroyed first. Unity carries out Destroy at the
            // end of the frame, so those children stay in the hierarchy until then.
            foreach (Transform child in this.jobIconBase.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            if (this.m_cardInfo.jobRank == 1L)
            {
                JobBasisIcon icon = UnityEngine.Object.Instantiate<JobBasisIcon>(this.jobBasisIconPrefab);
                // SetParent keeps the world position, so the local position and scale are reset
                // right after parenting.
                icon.transform.SetParent(this.jobIconBase.transform);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = new Vector3(this.JobIconScale.x, this.JobIconScale.y);
                icon.ChangeTexture(this.m_cardInfo.jobId.ToString());
                // law is checked before chaos, so a card with both positive shows only the holy
                // count.
                if (0L < this.m_cardInfo.law)
                {
                    icon.SetHolyNum(this.m_cardInfo.law, this.m_cardInfo.maxLaw);
                }
                else if (0L < this.m_cardInfo.chaos)
                {
                    icon.SetDarkNum(this.m_cardInfo.chaos, this.m_cardInfo.maxChaos);
                }
                this.m_jobIcon = icon.gameObject;
            }
            else if (this.m_cardInfo.jobRank == 2L)
            {
                // Rank 2 picks a holy or a dark senior icon in the same law-before-chaos order;
                // when neither is positive, no new icon is made.
                if (0L < this.m_cardInfo.law)
                {
                    JobSeniorHolyIcon icon2 = UnityEngine.Object.Instantiate<JobSeniorHolyIcon>(this.jobSeniorHolyIconPrefab);
                    icon2.transform.SetParent(this.jobIconBase.transform);
                    icon2.transform.localPosition = Vector3.zero;
                    icon2.transform.localScale = new Vector3(this.JobIconScale.x, this.JobIconScale.y);
                    icon2.ChangeTexture(this.m_cardInfo.jobId.ToString());
                    this.m_jobIcon = icon2.gameObject;
                }
                else if (0L < this.m_cardInfo.chaos)
                {
                    JobSeniorDarkIcon icon3 = UnityEngine.Object.Instantiate<JobSeniorDarkIcon>(this.jobSeniorDarkIconPrefab);
                    icon3.transform.SetParent(this.jobIconBase.transform);
                    icon3.transform.localPosition = Vector3.zero;
                    icon3.transform.localScale = new Vector3(this.JobIconScale.x, this.JobIconScale.y);
                    icon3.ChangeTexture(this.m_cardInfo.jobId.ToString());
                    this.m_jobIcon = icon3.gameObject;
                }
            }
        }

        /// <summary>
        /// Replaces any earlier callback instead of adding to it, so only the last one set is
        /// called.
        /// </summary>
        public void SetEventMouseOut(Action eventMouseOut)
        {
            this.m_eventMouseOut = eventMouseOut;
        }

        public void SetEventMouseOver(Action<Card, CardSaleCheckSaleCard> eventMouseOver)
        {
            this.m_eventMouseOver = eventMouseOver;
        }

        public void SetLine(int line)
        {
            this.m_line = line;
        }
    }
}
