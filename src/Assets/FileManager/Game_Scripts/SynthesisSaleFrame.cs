/*
 * Draws one small card frame in a sale list and forwards clicks and hover to callbacks. Awake
 * routes button clicks through OnClickButton, so the click callback can be given or replaced at
 * any time through SetEventClick. Setup loads the small card icon from the asset bundle service
 * and adds a job icon scaled to 60 percent. Pointer enter and exit call the hover callbacks with
 * the card or with nothing.
 */
namespace Quavibex
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using UniRx.Triggers;
    using Quavibex.Models;
    using UnityEngine.EventSystems;

    public class SynthesisSaleFrame : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image cardImage;
        [SerializeField]
        private UnityEngine.GameObject jobIconBase;
        [SerializeField]
        private Button cardButton;

        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;

        private event Action<Quavibex.Models.Card> m_eventClick;
        private event Action<Quavibex.Models.Card> m_eventMouseOver;
        private event Action m_eventMouseOut;

        private Card m_cardInfo;

        private void Awake()
        {
            // Clicks are subscribed once per object, using UniRx, and always pass through
            // OnClickButton.
            cardButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickButton();
            });
        }

        public void Setup(Card info)
        {
            m_cardInfo = info;

            // 画像適用
            cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetCardIconSPath(m_cardInfo.cardId), BundleCacheLevel.MIN, false);

            // 職業アイコンの実装
            SetJobIcon();
        }

        public Card GetCardInfo()
        {
            return m_cardInfo;
        }

        /// <summary>
        /// Same selection rule as the other job icons: rank 1 gets the basic icon with a holy or
        /// dark count, law first. Rank 2 gets the holy or dark senior icon, and other cases get
        /// none. The Vector2 scale converts to a Vector3 with z 0.
        /// </summary>
        private void SetJobIcon()
        {
            if (m_cardInfo.jobRank == 1)
            {
                // 基本職アイコンを実装
                var prefab = Instantiate(jobBasisIconPrefab);
                prefab.transform.SetParent(jobIconBase.transform);
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = new Vector2(0.6f, 0.6f);
                prefab.ChangeTexture(m_cardInfo.jobId.ToString());

                if (0 < m_cardInfo.law)
                {
                    prefab.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if (0 < m_cardInfo.chaos)
                {
                    prefab.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }

            }
            else if (m_cardInfo.jobRank == 2)
            {
                if (0 < m_cardInfo.law)
                {
                    var prefab = Instantiate(jobSeniorHolyIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = new Vector2(0.6f, 0.6f);
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                }
                else if (0 < m_cardInfo.chaos)
                {
                    var prefab = Instantiate(jobSeniorDarkIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = new Vector2(0.6f, 0.6f);
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }

        /// <summary>
        /// Gives callers the host GameObject of this frame.
        /// </summary>
        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Stores the click callback, replacing any earlier one.
        /// </summary>
        public void SetEventClick(Action<Card> eventClick)
        {
            m_eventClick = eventClick;
        }

        /// <summary>
        /// Passes this frame's card to the click callback when one is set.
        /// </summary>
        private void OnClickButton()
        {
            if (m_eventClick != null)
            {
                m_eventClick(m_cardInfo);
            }
        }

        public void SetEventMouseOver(Action<Card> eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        public void SetEventMouseOut(Action eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        /// <summary>
        /// Called by the event system on hover; passes the card when a callback is set.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_eventMouseOver != null)
            {
                m_eventMouseOver(m_cardInfo);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_eventMouseOut != null)
            {
                m_eventMouseOut();
            }

        }
    }
}
