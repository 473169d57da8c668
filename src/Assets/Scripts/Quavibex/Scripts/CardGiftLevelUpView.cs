/*
 * Shows the outcome of a gift given to a card. OnViewDidLoad copies the previous card, the
 * GiftGive response and a close callback from the Context, then Initialized fills before and after
 * trust gauges. It adds one scroll-pager row for each unlocked voice, skill and quest and for any
 * event card info, and wires the close button. On close, a trust level that has just reached 50
 * may open an app review prompt before the view closes.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftLevelUpView : ViewBase
    {
        public delegate void OnCloseWindow();

        /// <summary>
        /// Passed in by the caller. beforeCardInfo is the card before the gift, and giftGive holds
        /// the updated card and the unlocked items.
        /// </summary>
        public class Context : ViewContext
        {
            public Card beforeCardInfo;

            public GiftGive giftGive;

            public OnCloseWindow closeWindow;
        }

        [SerializeField] private Button closeButton;

        [SerializeField] private ScrollPager scrollPager;

        [SerializeField] private CardGiftGiveVoice giftVoicePrefab;

        [SerializeField] private CardGiftGiveSkill giftSkillPrefab;

        [SerializeField] private CardGiftGiveQuests giftQuestsPrefab;

        [SerializeField] private CardGiftGiveFormal giftFormalCardPrefab;

        [SerializeField] private TrustGuage beforeTrustGuage;

        [SerializeField] private TrustGuage afterTrustGuage;

        [SerializeField] private Text noGetText;

        [SerializeField] private Transform lineRoot;

        private Card m_beforeCardInfo;

        private GiftGive m_giftGive;

        private OnCloseWindow m_onCloseWindow;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context must be this view's Context type; otherwise the cast gives null and
            // these reads fail.
            m_beforeCardInfo = (viewLoadEvent.Context as Context).beforeCardInfo;
            m_giftGive = (viewLoadEvent.Context as Context).giftGive;
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;

            Initialized();

            yield break;
        }


        private void Initialized()
        {
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());


            // The before gauge shows progress within the level as it was before the gift; the
            // after gauge uses the card returned in giftGive.
            beforeTrustGuage.SetTrustInfo(
            m_beforeCardInfo.trustLevel,
            m_beforeCardInfo.trustExp - m_beforeCardInfo.startTrustExp,
            m_beforeCardInfo.nextTrustExp - m_beforeCardInfo.startTrustExp);

            afterTrustGuage.SetTrustInfo(
                        m_giftGive.card.trustLevel,
                        m_giftGive.card.trustExp - m_giftGive.card.startTrustExp,
                        m_giftGive.card.nextTrustExp - m_giftGive.card.startTrustExp);

            
            // Rows are added in this order: voices, skills, quests, then the event card. Each row
            // is parented to the pager before its Setup runs.
            if (m_giftGive.voiceList != null)
            {
                foreach (var voice in m_giftGive.voiceList)
                {
                    var icon = Instantiate<CardGiftGiveVoice>(giftVoicePrefab);
                    scrollPager.SetChild(icon.gameObject);
                    icon.Setup(voice);
                }
            }
            
            
            if(m_giftGive.skillList != null)
            {
                foreach(var skill in m_giftGive.skillList)
                {
                    var icon = Instantiate<CardGiftGiveSkill>(giftSkillPrefab);
                    scrollPager.SetChild(icon.gameObject);
                    icon.Setup(skill);
                }
            }

            if (m_giftGive.cardQuestList != null)
            {
                foreach (var quest in m_giftGive.cardQuestList)
                {
                    var icon = Instantiate<CardGiftGiveQuests>(giftQuestsPrefab);
                    scrollPager.SetChild(icon.gameObject);
                    icon.Setup(quest);
                }
            }


            if (m_giftGive.eventGetardInfo != null)
            {
                var icon = Instantiate<CardGiftGiveFormal>(giftFormalCardPrefab);
                scrollPager.SetChild(icon.gameObject);
                icon.Setup(m_giftGive.eventGetardInfo);
            }


            // Any list that is not null counts, even an empty one, so an empty list still hides
            // noGetText. When all four are null, the separator line is hidden instead and the
            // no-item text stays.
            if (m_giftGive.voiceList != null || m_giftGive.skillList != null || m_giftGive.cardQuestList != null || m_giftGive.eventGetardInfo != null)
                noGetText.gameObject.SetActive(false);
            else
                lineRoot.gameObject.SetActive(false);
        }


        private void OnClickCloseButton()
        {
            // The review prompt opens only when the trust level is now 50, was below that before
            // the gift, and the service reports it is reviewable. OnClose is passed on so the view
            // closes after the prompt.
            if (m_giftGive.card.trustLevel == 50 && m_beforeCardInfo.trustLevel < m_giftGive.card.trustLevel && Singleton<AppReviewService>.Instance.CheckReviewable(AppReviewType.CardLove))
            {
                Singleton<AppReviewService>.Instance.OpenView(AppReviewType.CardLove, m_beforeCardInfo.cardName, () => this.OnClose());
            }
            else
            {
                this.OnClose();
            }
        }



        /// <summary>
        /// OnClose
        /// </summary>
        private void OnClose()
        {
            // The caller's callback runs before the view removes itself.
            if (m_onCloseWindow != null)
                m_onCloseWindow();

            RemoveSelf();
        }
    }
}
