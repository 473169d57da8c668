/*
 * Draws one card entry in a sale check list and reports pointer hover to callbacks. Setup loads
 * the large card icon from the asset bundle service, fills the level, soul and vertical name, and
 * rebuilds the job and generation icons. It also sets the race icon from the tribe. GetAllImage
 * and GetAllText gather every Image and Text the entry shows so a caller can act on them together.
 * Both read state set by Setup, so they need Setup to have run first. Pointer enter and exit
 * forward the card, or nothing, to whichever callbacks were last given to the setters.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quavibex.Models;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class SynthesisCheckSaleCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image cardFrame;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text soulText;
        [SerializeField]
        private Text levelLabel;
        [SerializeField]
        private Text soulLabel;
        [SerializeField]
        private UnityEngine.GameObject jobIconBase;
        [SerializeField]
        private VerticalText nameText;

        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;
        [SerializeField]
        private UnityEngine.GameObject geneartionIconBase;
        [SerializeField]
        private GenerationIcon geneartionIconPrefab;
        [SerializeField]
        private RaceIcon raceIcon;

        /// <summary>
        /// Each holds the single callback last passed to its setter; a new call replaces rather
        /// than adds.
        /// </summary>
        private event Action<Card> m_eventMouseOver;
        private event Action m_eventMouseOut;

        private Card m_cardInfo;
        private bool m_isGrayMode;
        private bool m_isNoselectFlg;
        /// <summary>
        /// Job icon instance created by the last SetJobIcon call; GetAllImage reads it.
        /// </summary>
        private UnityEngine.GameObject m_jobIcon;

        /// <summary>
        /// Shrinks job icons to 70 percent in x and y while keeping z at 1.
        /// </summary>
        private Vector3 JobIconScale = new Vector3(0.7f, 0.7f, 1.0f);

        public void Setup(Card card)
        {
            m_cardInfo = card;
            // 画像適用
            cardFrame.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(m_cardInfo.cardId), BundleCacheLevel.MIN, false);

            levelText.text = m_cardInfo.level.ToString();
            soulText.text = m_cardInfo.soul.ToString() + "/" + m_cardInfo.maxSoul.ToString();
            // The vertical text component receives the whole name string.
            nameText.SetInputText(card.cardName);
            SetJobIcon();
            SetGeneration();
            raceIcon.ChangeTexture(m_cardInfo.tribe.ToString());
        }

        /// <summary>
        /// Returns the frame, each generation child with an Image, and the job icon graphics. For
        /// rank 1 these are the direct children of the basic icon; for any other rank they are the
        /// Image on the icon object itself.
        /// </summary>
        public List<Image> GetAllImage()
        {
            var images = new List<Image>();
            images.Add(cardFrame);

            foreach (Transform child in geneartionIconBase.transform)
            {
                var image = child.GetComponent<Image>();
                if (image != null)
                {
                    images.Add(image);
                }
            }

            // Branches on jobRank the same way SetJobIcon chose the prefab, because the basic icon
            // keeps its images on children.
            if (m_cardInfo.jobRank == 1)
            {
                foreach (Transform child in m_jobIcon.transform)
                {
                    images.Add(child.GetComponent<Image>());
                }
            }
            else
            {
                images.Add(m_jobIcon.GetComponent<Image>());
            }

            return images;
        }

        /// <summary>
        /// Returns the two value texts, their two labels, and each Text found on a direct child of
        /// the vertical name.
        /// </summary>
        public List<Text> GetAllText()
        {
            var texts = new List<Text>();

            texts.Add(levelText);
            texts.Add(soulText);
            texts.Add(levelLabel);
            texts.Add(soulLabel);

            foreach (Transform child in nameText.transform)
            {
                var text = child.GetComponent<Text>();
                if (text != null)
                {
                    texts.Add(text);
                }
            }

            return texts;
        }

        /// <summary>
        /// Replaces any previous generation icon with a new one textured from the generation number
        /// as a string.
        /// </summary>
        private void SetGeneration()
        {
            foreach (Transform child in geneartionIconBase.transform)
            {
                Destroy(child.gameObject);
            }
            var prefab = Instantiate(geneartionIconPrefab);
            prefab.transform.SetParent(geneartionIconBase.transform);
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            prefab.ChangeTexture(m_cardInfo.generation.ToString());
        }

        /// <summary>
        /// Same selection rule as the tooltip: rank 1 gets the basic icon with a holy or dark
        /// count, law first. Rank 2 gets the holy or dark senior icon. The created instance is
        /// stored in m_jobIcon.
        /// </summary>
        private void SetJobIcon()
        {
            foreach (Transform child in jobIconBase.transform)
            {
                Destroy(child.gameObject);
            }
            if (m_cardInfo.jobRank == 1)
            {
                // 基本職アイコンを実装
                var prefab = Instantiate(jobBasisIconPrefab);
                prefab.transform.SetParent(jobIconBase.transform);
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = JobIconScale;
                prefab.ChangeTexture(m_cardInfo.jobId.ToString());

                if (0 < m_cardInfo.law)
                {
                    prefab.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if (0 < m_cardInfo.chaos)
                {
                    prefab.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }

                // Recorded after the counts are set so GetAllImage finds the finished icon.
                m_jobIcon = prefab.gameObject;
            }
            else if (m_cardInfo.jobRank == 2)
            {
                if (0 < m_cardInfo.law)
                {
                    // 神聖２次職アイコンを実装
                    var prefab = Instantiate(jobSeniorHolyIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = JobIconScale;
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = prefab.gameObject;
                }
                else if (0 < m_cardInfo.chaos)
                {
                    // 闇２次職アイコンを実装
                    var prefab = Instantiate(jobSeniorDarkIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = JobIconScale;
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = prefab.gameObject;
                }
            }
        }

        /// <summary>
        /// Stores the hover callback; OnPointerEnter passes it this entry's card.
        /// </summary>
        public void SetEventMouseOver(Action<Card> eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        public void SetEventMouseOut(Action eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        /// <summary>
        /// Invoked by the event system; does nothing until a callback has been set.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_eventMouseOver != null)
            {
                m_eventMouseOver(m_cardInfo);
            }
        }

        /// <summary>
        /// Calls the leave callback with no argument, when one is set.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_eventMouseOut != null)
            {
                m_eventMouseOut();
            }
        }
    }
}
