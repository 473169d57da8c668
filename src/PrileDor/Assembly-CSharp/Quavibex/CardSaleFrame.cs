/*
 * One card cell in the sale selection grid. Setup stores the card, loads its small icon sprite,
 * and adds a job icon under jobIconBase, chosen by jobRank and by whether law or chaos is
 * positive. A click on the cell's button sends the card to the click callback. Pointer enter and
 * exit go to the mouse-over and mouse-out callbacks; each callback is installed by its Set method
 * and skipped when unset. The line number and the card are stored so callers can read them back.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class CardSaleFrame : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image cardImage;
        private Card m_cardInfo;
        private int m_line;
        [SerializeField]
        private GameObject jobIconBase;
        [SerializeField]
        private Button cardButton;
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;

        private event Action<Card> m_eventClick;

        private event Action<Card, CardSaleFrame> m_eventMouseOver;

        private event Action m_eventMouseOut;

        private void Awake()
        {
            // Subscribed in Awake, so clicks are forwarded for the whole life of the object,
            // including before Setup has run.
            ObservableExtensions.Subscribe<UniRx.Unit>(UnityUIComponentExtensions.OnClickAsObservable(this.cardButton), _ => this.OnClickButton());
        }

        public Card GetCardInfo()
        {
            return this.m_cardInfo;
        }

        public GameObject GetGameObject()
        {
            return base.gameObject;
        }

        public int GetLine()
        {
            return this.m_line;
        }

        private void OnClickButton()
        {
            // The click callback is optional; with none set, the click does nothing.
            if (this.m_eventClick != null)
            {
                this.m_eventClick(this.m_cardInfo);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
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

        public void Setup(Card info)
        {
            this.m_cardInfo = info;
            this.cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(this.m_cardInfo.cardId), BundleCacheLevel.MIN, false);
            this.SetJobIcon();
        }

        /// <summary>
        /// Icons already under jobIconBase are left in place, so each call adds one more icon. No
        /// reference to the icon is kept, unlike in CardSaleCheckSaleCard.
        /// </summary>
        private void SetJobIcon()
        {
            if (this.m_cardInfo.jobRank == 1L)
            {
                JobBasisIcon icon = UnityEngine.Object.Instantiate<JobBasisIcon>(this.jobBasisIconPrefab);
                // SetParent keeps the world position, so the local position and a 0.6 scale are
                // applied after parenting.
                icon.transform.SetParent(this.jobIconBase.transform);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = new Vector3(0.6f, 0.6f);
                icon.ChangeTexture(this.m_cardInfo.jobId.ToString());
                // law is checked before chaos, so only the holy count is shown when both are
                // positive.
                if (0L < this.m_cardInfo.law)
                {
                    icon.SetHolyNum(this.m_cardInfo.law, this.m_cardInfo.maxLaw);
                }
                else if (0L < this.m_cardInfo.chaos)
                {
                    icon.SetDarkNum(this.m_cardInfo.chaos, this.m_cardInfo.maxChaos);
                }
            }
            else if (this.m_cardInfo.jobRank == 2L)
            {
                // Rank 2 uses separate holy and dark senior prefabs. When neither law nor chaos is
                // positive, or when the rank is anything other than 1 or 2, no icon is created.
                if (0L < this.m_cardInfo.law)
                {
                    JobSeniorHolyIcon icon2 = UnityEngine.Object.Instantiate<JobSeniorHolyIcon>(this.jobSeniorHolyIconPrefab);
                    icon2.transform.SetParent(this.jobIconBase.transform);
                    icon2.transform.localPosition = Vector3.zero;
                    icon2.transform.localScale = new Vector3(0.6f, 0.6f);
                    icon2.ChangeTexture(this.m_cardInfo.jobId.ToString());
                }
                else if (0L < this.m_cardInfo.chaos)
                {
                    JobSeniorDarkIcon icon3 = UnityEngine.Object.Instantiate<JobSeniorDarkIcon>(this.jobSeniorDarkIconPrefab);
                    icon3.transform.SetParent(this.jobIconBase.transform);
                    icon3.transform.localPosition = Vector3.zero;
                    icon3.transform.localScale = new Vector3(0.6f, 0.6f);
                    icon3.ChangeTexture(this.m_cardInfo.jobId.ToString());
                }
            }
        }

        public void SetEventClick(Action<Card> eventClick)
        {
            this.m_eventClick = eventClick;
        }

        public void SetEventMouseOut(Action eventMouseOut)
        {
            this.m_eventMouseOut = eventMouseOut;
        }

        public void SetEventMouseOver(Action<Card, CardSaleFrame> eventMouseOver)
        {
            this.m_eventMouseOver = eventMouseOver;
        }

        public void SetLine(int line)
        {
            this.m_line = line;
        }
    }
}
