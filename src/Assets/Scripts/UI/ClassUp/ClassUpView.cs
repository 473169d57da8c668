/*
 * Runs the class-up confirmation screen for one card. On load it reads the context, calls
 * beforeWinNoActive at once, asks the server to simulate the class up, stores the result and
 * builds the display: character, law or chaos button, before and after job icons and names, money
 * and required items. The class-up button calls the execute command. Its reply builds the new
 * card, swaps it into cardAll and opens ClassUpEffectView. Closing that view opens
 * ClassUpResultView, and closing the result fires CloseEvent with the updated list, the new card
 * and isDirty, then removes this view. The close button fires CloseEvent with the original card
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using Quavibex.Queries;
using UniRx;
using Quavibex.Development;

namespace Quavibex
{
    /// <summary>
    /// View管理クラス
    /// </summary>
    public class ClassUpView : ViewBase
    {
        public class Context : ViewContext
        {
            public Quavibex.Models.Card cardInfo;
            public List<Quavibex.Models.Card> cardAll;
            /// <summary>
            /// Receives the card list, the card to show (the new card after a class up, otherwise
            /// the original) and whether a class up was executed.
            /// </summary>
            public System.Action<List<Quavibex.Models.Card>,  Quavibex.Models.Card, bool> closeWindow;
            /// <summary>
            /// Invoked during load with no null check, so it must be supplied.
            /// </summary>
            public System.Action beforeWinNoActive;
        }

        #region Constants
        static class Constants
        {
            public const float DefoItemToolThipX = -98f;
            public const float DefoItemToolThipY = 46f;
            public const float ItemSizeX = 74f;
        }
        #endregion
        
        [SerializeField] private RawImage background;
        [SerializeField] private Texture chaosBgTexture;
        [SerializeField] private Texture rawBgTexture;
        [SerializeField] private ClassUpButton classUpLawButton;
        [SerializeField] private ClassUpButton classUpChaosButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Text needMoneyText;
        [SerializeField] private Text havingMoneyText;
        [SerializeField] private Text cardNameText;
        [SerializeField] private Text levelText;
        [SerializeField] private Text beforeJobNameText;
        [SerializeField] private Text afterJobNameText;
        [SerializeField] private GameObject beforeJobIconBase;
        [SerializeField] private GameObject afterJobIconBase;
        [SerializeField] private ClassUpCharAbility charAbility;
        [SerializeField] private ClassUpCharSkill charSkill;
        [SerializeField] private ClassUpNeedItemSet itemSet1;
        [SerializeField] private ClassUpNeedItemSet itemSet2;
        [SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField] private JobBasisIcon jobBasisIconPrefab;
        [SerializeField] private UICharacterUp uiCharacter;
        [SerializeField] private Canvas canvas;        
        [SerializeField] private ClassUpTooltipItem itemTooltip;
        [SerializeField] private UILWFPlayer arrowLwf1;
        [SerializeField] private UILWFPlayer arrowLwf2;
        
        private Quavibex.Models.Card m_cardInfo;
        private Quavibex.Models.ClassUp m_classUpInfo;
        private Quavibex.Models.Card m_cardAfterInfo;
        /// <summary>
        /// Same list object as the context's, changed in place by OnClassUp, so the caller's list
        /// also holds the replaced card.
        /// </summary>
        private List<Quavibex.Models.Card> cardAll;
        private event System.Action<List<Quavibex.Models.Card>,  Quavibex.Models.Card, bool> CloseEvent;
        private event System.Action BeforeWinNoActiveEvent;
        private List<Quavibex.Models.Job> jobList;
        /// <summary>
        /// Set only when the execute command returns, and reported through CloseEvent on either
        /// close path.
        /// </summary>
        private bool isDirty = false;

        
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            Context context = viewLoadEvent.GetContext<Context>();
            m_cardInfo = context.cardInfo;
            cardAll = context.cardAll;
            CloseEvent = context.closeWindow;
            BeforeWinNoActiveEvent = context.beforeWinNoActive;
            // Runs before the simulate request, so the earlier window is hidden while this view
            // loads.
            BeforeWinNoActiveEvent();

            //トークビューを表示するため隠す
            
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The response object is filled by CallWait. Loading is suspended until it returns,
            // because Initialized reads m_classUpInfo built from its result.
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Quavibex.Commands.Classup.Simulate(m_cardInfo.cardSeqId), responce);
            OnClassUpSimulate(responce.result);
            
            Initialized();
            yield break;
        }
        
        private void OnClassUpSimulate(JsonObject result)
        {
            var data = result.dictionary;
            m_classUpInfo = new Quavibex.Models.ClassUp(data);
        }
        
        private void OnClassUp(JsonObject result)
        {
            var data = result.dictionary;
            // Missing key gives an empty message for the effect view.
            var promotionMessage = data.GetValue("promotion_message", string.Empty);

            m_cardAfterInfo = new Models.Card(data);

            // Linear search by cardSeqId that replaces the first match only. If no card matches,
            // the list is unchanged.
            for(int i =0, i_max = cardAll.Count; i <i_max; ++i)
            {
                if(cardAll[i].cardSeqId == m_cardAfterInfo.cardSeqId)
                {
                    cardAll[i] = m_cardAfterInfo;
                    break;
                }
            }
            
            // Music stops before the effect view; the result view later starts the main theme
            // again.
            SingletonComponent<SoundService>.Instance.Stop();

            ClassUpEffectView.Context context = new ClassUpEffectView.Context();
            context.beforeCardInfo = m_cardInfo;
            context.afterCardInfo = m_cardAfterInfo;
            context.message = promotionMessage;
            context.closeWindow = OnCloseTalkPopUpView;
            // Lets the effect view hide this view's canvas through NoActiveCanvas.
            context.beforeWinNoActive = NoActiveCanvas;
            SingletonComponent<ViewService>.Instance.AddView(context);
        }

        private void OnCloseTalkPopUpView()
        {
            // The original card goes in as the before card so the result view picks the job name
            // by the original law or chaos.
            ClassUpResultView.Context context = new ClassUpResultView.Context();
            context.beforeCardInfo = m_cardInfo;
            context.cardInfo = m_cardAfterInfo;
            context.classUpInfo = m_classUpInfo;
            context.closeWindow = OnCloseResultPopUpView;
            SingletonComponent<ViewService>.Instance.AddView(context);
        }
        
        private void OnCloseResultPopUpView()
        {
            // Reports the new card, not the original, since this path only runs after a class up.
            CloseEvent(cardAll, m_cardAfterInfo, isDirty);
            RemoveSelf();
        }
        
        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialized()
        {
            // トークビューを挟んだので、強制再生する
            arrowLwf1.Load();
            arrowLwf2.Load();

            // A null card yields id 0 for the character display.
            long cardId = m_cardInfo != null ? m_cardInfo.cardId : 0;
            uiCharacter.ShowCharacter( cardId );
            
            CardHelper.CardIdInfo cardIdInfo = new CardHelper.CardIdInfo(cardId);
            // Same rarity thresholds as the result view: 5 or more is "rare", 3 to 4 is "normal",
            // lower stops the effect.
            int rarity = int.Parse(cardIdInfo.Rarity.ToString());
            if(rarity >= 5)
            {
                uiCharacter.PlayEffect("rare");
            }
            else if(rarity >= 3)
            {
                uiCharacter.PlayEffect("normal");
            }
            else
            {
                uiCharacter.StopEffect();
            }
            
            jobList = new List<Quavibex.Models.Job>();
            // Must be loaded before SetParameter, which looks up job names in it.
            jobList = SingletonComponent<MasterService>.Instance.Get<Jobs>().rows;
            SetButton();
            SetParameter();
            SetCost();
        }
        
        private void SetParameter()
        {
            // Name and level come from the simulated card, so they show the values after the class
            // up.
            cardNameText.text = m_classUpInfo.simulateCard.cardName;
            levelText.text = m_classUpInfo.simulateCard.level.ToString();
            charAbility.SetUp(m_classUpInfo.diff, m_classUpInfo.simulateCard);

            // colorType is 1 only for chaos; law and cards with neither use 0, the law background.
            int colorType = 0;
            if(0 < m_cardInfo.law) colorType = 0;
            else if(0 < m_cardInfo.chaos) colorType = 1;
            background.texture = (colorType == 0) ? rawBgTexture : chaosBgTexture;
            charSkill.SetUp(m_classUpInfo.simulateCard.skillList, m_classUpInfo.diff.skillList, colorType);
            
            // Before icon from the current card, after icon from the simulated card.
            SetJobIcon(m_cardInfo, beforeJobIconBase);
            SetJobIcon(m_classUpInfo.simulateCard, afterJobIconBase);
            
            // First master row matching the current job id and rank.
            Quavibex.Models.Job beforeJobData = jobList.Find(j => j.jobId == m_cardInfo.jobId && j.jobRank == m_cardInfo.jobRank);
            beforeJobNameText.text = beforeJobData.jobName;
            
            // Same counting as the result view, applied to the simulated job. For example, a law
            // card takes the first matching row and a chaos card the second.
            int colorNum = 0;
            if(0 < m_cardInfo.law) colorNum = 1;
            else if(0 < m_cardInfo.chaos) colorNum = 2;
            int jobNum = 0;
            foreach (var data in jobList)
            {
                if(data.jobId == m_classUpInfo.simulateCard.jobId && data.jobRank == m_classUpInfo.simulateCard.jobRank)
                {
                    ++jobNum;
                    if(jobNum == colorNum)
                    {
                        afterJobNameText.text = data.jobName;
                        break;
                    }
                }
            }
        }
            
        private void SetButton()
        {
            // Law takes precedence. A card with neither keeps both buttons in their prefab state
            // with no class-up handler.
            if(0 < m_cardInfo.law)
            {
                classUpLawButton.gameObject.SetActive(true);
                classUpChaosButton.gameObject.SetActive(false);
                // The handler is added with +=, so calling SetButton again would run the class up
                // twice per click.
                classUpLawButton.onClickEvent += OnClickClassUpButton;
            }
            else if(0 < m_cardInfo.chaos)
            {
                classUpChaosButton.gameObject.SetActive(true);
                classUpLawButton.gameObject.SetActive(false);
                classUpChaosButton.onClickEvent += OnClickClassUpButton;
            }
            closeButton.OnClickAsObservable().Subscribe((_) => OnClickCloseButton());
        }
        
        private void SetCost()
        {
            havingMoneyText.text = SingletonComponent<UserService>.Instance.resource.money.ToString();
            needMoneyText.text = m_classUpInfo.cost.ToString();
            // Turns red when money falls short; the colour is not reset otherwise.
            if(SingletonComponent<UserService>.Instance.resource.money < m_classUpInfo.cost)
            {
                needMoneyText.color = Color.red;
            }
            
            // Set 1 holds the class item and set 2 the chaos/law item, with indexes 0 and 1. Both
            // share the hover handlers.
            itemSet1.Setup(m_classUpInfo.classItemId, m_classUpInfo.classItemIconId, m_classUpInfo.classItemName, m_classUpInfo.classItemNeedQuantity, m_classUpInfo.classItemQuantity);
            itemSet1.SetupIndex(0);
            itemSet1.SetEventMouseOver(OnItemMouseEvent);
            itemSet1.SetEventMouseOut(OffItemMouseEvent);
            itemSet2.Setup(m_classUpInfo.chaosLawItemId, m_classUpInfo.chaosLawItemIconId, m_classUpInfo.chaosLawItemName, m_classUpInfo.chaosLawItemNeedQuantity, m_classUpInfo.chaosLawItemQuantity);
            itemSet2.SetupIndex(1);            
            itemSet2.SetEventMouseOver(OnItemMouseEvent);
            itemSet2.SetEventMouseOut(OffItemMouseEvent);
            
            // SetInteractable is called on both buttons when any need is unmet. For example, a
            // cost of 5000 against 3000 money triggers it even if both items are sufficient.
            if(!(m_classUpInfo.cost <= SingletonComponent<UserService>.Instance.resource.money
                && m_classUpInfo.classItemNeedQuantity <= m_classUpInfo.classItemQuantity
                && m_classUpInfo.chaosLawItemNeedQuantity <= m_classUpInfo.chaosLawItemQuantity))
            {
                classUpChaosButton.SetInteractable();
                classUpLawButton.SetInteractable();
            }
        }
        
        /// <summary>
        /// Places one icon under the given base by rank and law or chaos. It does not clear the
        /// base or keep a reference.
        /// </summary>
        private void SetJobIcon(Quavibex.Models.Card cardInfo, GameObject iconBase)
        {
            if(cardInfo.jobRank == 1)
            {
                var jobBasisIcon = Instantiate(jobBasisIconPrefab);
                jobBasisIcon.transform.SetParent(iconBase.transform);
                jobBasisIcon.transform.localPosition = Vector3.zero;
                jobBasisIcon.transform.localScale = Vector3.one;
                jobBasisIcon.ChangeTexture(cardInfo.jobId.ToString());
                if(0 < cardInfo.law) jobBasisIcon.SetHolyNum(cardInfo.law, cardInfo.maxLaw);
                else if(0 < cardInfo.chaos) jobBasisIcon.SetDarkNum(cardInfo.chaos, cardInfo.maxChaos);
            }
            else if (cardInfo.jobRank == 2)
            {
                if(0 < cardInfo.law)
                {
                    var jobSeniorHolyIcon = Instantiate(jobSeniorHolyIconPrefab);
                    jobSeniorHolyIcon.transform.SetParent(iconBase.transform);
                    jobSeniorHolyIcon.transform.localPosition = Vector3.zero;
                    jobSeniorHolyIcon.transform.localScale = Vector3.one;
                    jobSeniorHolyIcon.ChangeTexture(cardInfo.jobId.ToString());
                    
                }
                else if(0 < cardInfo.chaos)
                {
                    var jobSeniorDarkIcon = Instantiate(jobSeniorDarkIconPrefab);
                    jobSeniorDarkIcon.transform.SetParent(iconBase.transform);
                    jobSeniorDarkIcon.transform.localPosition = Vector3.zero;
                    jobSeniorDarkIcon.transform.localScale = Vector3.one;
                    jobSeniorDarkIcon.ChangeTexture(cardInfo.jobId.ToString());
                }
            }
        }
            
        /// <summary>
        /// Passed to the effect view to hide this view's whole canvas.
        /// </summary>
        private void NoActiveCanvas()
        {
            canvas.gameObject.SetActive(false);
        }
            
        /// <summary>
        /// 1段階転職ボタンを押した
        /// </summary>
        private void OnClickClassUpButton()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            // isDirty is set before OnClassUp so any later close reports that a class up happened.
            rpc.Call(Quavibex.Commands.Classup.Excute(m_cardInfo.cardSeqId), (result)=>{
                isDirty = true;
                OnClassUp(result);
            });
        }
        
        /// <summary>
        /// 閉じるボタンを押した時の処理
        /// </summary>
        private void OnClickCloseButton()
        {
            // The direct close passes the original card, since no new card exists on this path.
            CloseEvent(cardAll, m_cardInfo, isDirty);
            RemoveSelf();
        }
        
        private void OnItemMouseEvent(ClassUpNeedItemSet icon)
        {
            itemTooltip.gameObject.SetActive(true);
            itemTooltip.Setup(icon.GetName());
            
            // GetComponentInChildren also checks the object itself, so this is the icon's own
            // RectTransform when it has one.
            RectTransform target = icon.GetComponentInChildren<RectTransform>();
            var size = target.sizeDelta;
            float moveY = 16f;
            RectTransform rectTransform = itemTooltip.gameObject.GetComponentInChildren<RectTransform>();
            // Left-shifts by half the icon width and raises by its height plus 16. For example, a
            // target at (200, 50) sized (74, 74) puts the tooltip at (163, 140).
            rectTransform.anchoredPosition3D = new Vector3(target.anchoredPosition3D.x - size.x / 2,
                                                          target.anchoredPosition3D.y + (size.y + moveY),
                                                          rectTransform.anchoredPosition3D.z);
        }
        
        private void OffItemMouseEvent()
        {
            itemTooltip.gameObject.SetActive(false);
        }

    }
}
