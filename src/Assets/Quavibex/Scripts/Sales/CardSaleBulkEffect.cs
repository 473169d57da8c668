/*
 * Shows the sold cards as a grid of hoverable clones, then plays a timed sell effect. An LWF
 * animation runs while the card grid fades and drifts upward, and a callback fires at the end.
 * SetupCardInfo must come first, because it builds the clones and starts the LWF load. Update does
 * nothing until the load callback has set m_isLoad and StartEffect has set m_isStartEffect. Update
 * then turns elapsed time into effect ticks at the Constants frame rate, and the Constants
 * thresholds decide when the fade runs, when the grid is hidden and when the end callback fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardSaleBulkEffect : MonoBehaviour
    {
        /// <summary>
        /// Parent of the card clones. Its GridLayoutGroup constraintCount sets the row numbering,
        /// and the whole grid is raised, faded and finally hidden by the effect.
        /// </summary>
        [SerializeField]
        private GameObject cardSetGrid;
        [SerializeField]
        private CardSaleCheckSaleCard saleCardPrefab;
        [SerializeField]
        private UILWFPlayer lwf;
        [SerializeField]
        private SynthesisCardTooltip tooltipCardInfo;

        private bool m_isLoad;
        private bool m_isStartEffect;
        /// <summary>
        /// Fractional accumulator counted in effect ticks. Each Update adds FlashFrameRate times
        /// deltaTime, e.g. 30 × 0.0167 ≈ 0.5 at 60 fps, so one tick passes about every second
        /// render frame.
        /// </summary>
        private float m_updateCount;
        /// <summary>
        /// Number of effect ticks taken. It starts at zero in Awake and is not reset anywhere else
        /// in this class.
        /// </summary>
        private float m_effectCount;
        private List<Card> m_saleCardList;
        private List<CardSaleCheckSaleCard> m_cardCloneList;
        private System.Action m_endEffectEvent;

        void Awake()
        {
            this.m_isLoad = false;
            this.m_isStartEffect = false;
            this.m_updateCount = 0f;
            this.m_effectCount = 0f;

            this.m_cardCloneList = new List<CardSaleCheckSaleCard>();
        }
        
        public void SetupCardInfo(List<Card> saleCardList)
        {
            this.m_saleCardList = saleCardList;
            this.CreateCardList();
            this.lwf.Load(this.OnLoadHomeButtonLwfPlayer);
        }

        public void StartEffect()
        {
            this.lwf.Play();
            this.m_isStartEffect = true;
        }

        public void SetupEndAction(System.Action endEffectEvent)
        {
            this.m_endEffectEvent = endEffectEvent;
        }

        private void Update()
        {
            if(this.m_isLoad == false)
            {
                return;
            }

            if(this.m_isStartEffect == false)
            {
                return;
            }

            this.m_updateCount += Constants.FlashFrameRate / (1.0f / UnityEngine.Time.deltaTime);
            // At most one tick is taken per Update, and any surplus stays in the accumulator for
            // later frames.
            if(this.m_updateCount >= 1)
            {
                this.m_updateCount--;
                this.m_effectCount++;
                // Ticks 31 through 40 run the fade and rise, ten steps in all, and tick 41 hides
                // the grid. Once the grid is hidden, the activeSelf check keeps this branch from
                // running again.
                if(this.cardSetGrid.gameObject.activeSelf == true &&
                    Constants.EffectStartCardFrame <= this.m_effectCount)
                {
                    if(Constants.EffectEndCardFrame <= this.m_effectCount)
                    {
                        this.cardSetGrid.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.SetAlpha();
                        this.SetRise();
                    }
                }
                // At tick 80, about 2.7 seconds at 30 ticks per second, the LWF object is hidden,
                // the end callback runs if one is set, and Update stops counting.
                if(Constants.EffectEndFrame <= this.m_effectCount)
                {
                    this.lwf.gameObject.SetActive(false);
                    if(this.m_endEffectEvent != null)
                    {
                        this.m_endEffectEvent();
                    }
                    this.m_isStartEffect = false;
                }
            }
        }

        /// <summary>
        /// Lowers the alpha of every image on every clone by 0.1 per call. Over the ten fade ticks
        /// that is 1.0 in total, so an image that starts fully opaque reaches zero.
        /// </summary>
        private void SetAlpha()
        {
            float alpha = 0.1f;
            foreach(var cardObj in this.m_cardCloneList)
            {
                var imageList = cardObj.GetAllImage();
                foreach(var image in imageList)
                {
                    if(image != null)
                    {
                        image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a - alpha);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the grid up one local unit per call, ten units over the fade ticks.
        /// </summary>
        private void SetRise()
        {
            this.cardSetGrid.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(this.cardSetGrid.gameObject.GetComponent<RectTransform>().localPosition.x,
                                                                                                 this.cardSetGrid.gameObject.GetComponent<RectTransform>().localPosition.y + 1.0f);
        }

        private void CreateCardList()
        {
            foreach(var card in this.m_saleCardList)
            {
                var cardObj = Instantiate(this.saleCardPrefab) as CardSaleCheckSaleCard;

                cardObj.transform.SetParent(this.cardSetGrid.transform);
                cardObj.transform.localPosition = Vector3.zero;
                cardObj.transform.localScale = Vector3.one;

                // Row number comes from the clone's place in the list before it is added. With
                // constraintCount 5, clones 0–4 are row 1 and clones 5–9 are row 2.
                int line = 1 + (this.m_cardCloneList.Count / this.cardSetGrid.GetComponent<GridLayoutGroup>().constraintCount);

                cardObj.Setup(card);
                cardObj.SetLine(line);
                cardObj.SetEventMouseOver(this.OnMouseOverSaleCard);
                cardObj.SetEventMouseOut(this.OnMouseOutSaleCard);

                this.m_cardCloneList.Add(cardObj);
            }
        }

        public void DisableAllCardSaleEvent()
        {
            foreach(var cardObj in this.m_cardCloneList)
            {
                cardObj.SetEventMouseOver(null);
                cardObj.SetEventMouseOut(null);
            }
        }

        /// <summary>
        /// LWF load callback. It stops playback and marks loading done, which Update requires
        /// before it counts any ticks.
        /// </summary>
        private void OnLoadHomeButtonLwfPlayer(LWF.Movie movieObj)
        {
            this.lwf.Stop();
            this.m_isLoad = true;
        }

        private void OnMouseOverSaleCard(Card cardInfo, CardSaleCheckSaleCard cardSale)
        {
            this.tooltipCardInfo.Setup(cardInfo);
            int cardLine = cardSale.GetLine();
            RectTransform tooltipCardInfoRectTransform = this.tooltipCardInfo.GetComponent<RectTransform>();
            // Row 1 places the tooltip at y = -45 and any other row places it at y = 185; the x
            // position is kept.
            tooltipCardInfoRectTransform.anchoredPosition = new Vector2(tooltipCardInfoRectTransform.anchoredPosition.x, cardLine == 1 ? Constants.TooltipLine1Y : Constants.TooltipLine2Y);
        }

        private void OnMouseOutSaleCard()
        {
            this.tooltipCardInfo.gameObject.SetActive(false);
        }

        private static class Constants
        {
            public const int EffectStartCardFrame = 31;
            public const int EffectEndCardFrame = 41;
            public const int EffectEndFrame = 80;
            public const int FlashFrameRate = 30;
            public const float TooltipLine1Y = -45.0f;
            public const float TooltipLine2Y = 185.0f;
        }
    }
}
