/*
 * Shows the outcome screen after a class up: card name, level, ability changes, the skills
 * released at level 50 or above, the new job icon and name, and the character with a rarity
 * effect. OnViewDidLoad copies the context fields. Initialized then plays music, wires the close
 * button, hides one background by law or chaos, loads the job master rows, and calls SetParameter
 * to fill the screen. Closing runs the caller's callback first and then removes the view.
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
    public class ClassUpResultView : ViewBase
    {
        /// <summary>
        /// Callback with no arguments, run when this view is closed.
        /// </summary>
        public delegate void OnCloseWindow();
        
        public class Context : ViewContext
        {
            /// <summary>
            /// Card as it was before the class up. It is read only to choose between the law and
            /// chaos job name rows.
            /// </summary>
            public Quavibex.Models.Card beforeCardInfo;
            public Quavibex.Models.Card cardInfo;
            public Quavibex.Models.ClassUp classUpInfo;
            public OnCloseWindow closeWindow;
            public string jobName;
        }
        
        /// <summary>
        /// A card with positive law hides bgPassive, one with positive chaos hides bgActive, and a
        /// card with neither keeps both.
        /// </summary>
        [SerializeField] private GameObject bgActive;
        [SerializeField] private GameObject bgPassive;
        [SerializeField] private Button closeButton;
        [SerializeField] private Text cardNameText;
        [SerializeField] private Text levelText;
        [SerializeField] private Text jobNameText;
        [SerializeField] private GameObject jobIconBase;
        [SerializeField] private ClassUpResultCharAbility charAbility;
        [SerializeField] private ClassUpResultCharSkill charSkill;
        [SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField] private JobBasisIcon jobBasisIconPrefab;
        [SerializeField] private UICharacterFull uiCharacter;
        [SerializeField] private GameObject uvAnimatorPrefab;
        [SerializeField] private GameObject uvAnimatorContainer;

    	private Quavibex.Models.Card m_beforeCardInfo;
        private Quavibex.Models.Card m_cardInfo;
        private Quavibex.Models.ClassUp m_classUpInfo;
        private OnCloseWindow m_onCloseWindow;
        private List<Quavibex.Models.Job> jobList;
        
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The load context must be this view's Context. Both card fields are dereferenced
            // later without null checks.
            m_beforeCardInfo = (viewLoadEvent.Context as Context).beforeCardInfo;
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            m_cardInfo = (viewLoadEvent.Context as Context).cardInfo;
            m_classUpInfo = (viewLoadEvent.Context as Context).classUpInfo;
            Initialized();
            yield break;
        }
        
        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialized()
        {
            SingletonComponent<SoundService>.Instance.Play( BgmKeys.MainTheme );
            
            closeButton.OnClickAsObservable().Subscribe((_) => OnClickCloseButton());
            if(0 < m_cardInfo.law) bgPassive.SetActive(false);
            else if(0 < m_cardInfo.chaos) bgActive.SetActive(false);

            jobList = new List<Quavibex.Models.Job>();
            // Replaces the empty list just made, so jobList refers to the master rows list itself.
            jobList = SingletonComponent<MasterService>.Instance.Get<Jobs>().rows;
            
            SetParameter();
        }
        
        private void SetParameter()
        {
            // ここはデバッグ用
            GameObject uvAnimator = Instantiate(uvAnimatorPrefab);
            uvAnimator.transform.SetParent(uvAnimatorContainer.transform);
            uvAnimator.transform.localPosition = new Vector3(92.0f, -10.0f, 0.0f);
            uvAnimator.transform.localScale = new Vector3(1000.0f, 1000.0f, 1000.0f);
            // The prefab must carry UVAnimationTester on its first child.
            UVAnimationTester uvAnimatorTest = uvAnimator.transform.GetChild(0).GetComponent<UVAnimationTester>();
            uvAnimatorTest.Play(m_cardInfo, 1, "idle", 0, 30);
            
            // A null card yields id 0 for the character display.
            long cardId = m_cardInfo != null ? m_cardInfo.cardId : 0;
            uiCharacter.ShowCharacterForCardCollection( cardId );
            CardHelper.CardIdInfo cardIdInfo = new CardHelper.CardIdInfo(cardId);
            // Rarity goes through its string form into an int. For example, rarity 4 plays
            // "normal", 5 or more plays "rare", and below 3 stops the effect.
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
            
            cardNameText.text = m_cardInfo.cardName;
            levelText.text = m_cardInfo.level.ToString();
            charAbility.SetUp(m_classUpInfo);

            // Keeps only skills released at level 50 or higher. For example, release levels 30, 50
            // and 70 give two skills. A null list passes an empty one.
            List<Skill> skillList = new List<Skill>();
            if(m_cardInfo.skillList != null)
            {
                foreach (var data in m_cardInfo.skillList)
                {
                    if(50 <= data.releaseLevel)
                    {
                        skillList.Add(data);
                    }
                }
            }
            charSkill.SetUp(skillList);
            
            SetJobIcon();
            
            // colorNum is 1 for law and 2 for chaos, taken from the card before the class up. The
            // loop counts master rows whose job id and rank match the new card and uses the
            // colorNum-th match. For example, a chaos card takes the second matching row. With
            // colorNum 0 nothing matches and the name text is left unchanged.
            int colorNum = 0;
            if(0 < m_beforeCardInfo.law) colorNum = 1;
            else if(0 < m_beforeCardInfo.chaos) colorNum = 2;
            int jobNum = 0;
            foreach (var data in jobList)
            {
                if(data.jobId == m_cardInfo.jobId && data.jobRank == m_cardInfo.jobRank)
                {
                    ++jobNum;
                    if(jobNum == colorNum)
                    {
                        jobNameText.text = data.jobName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Places one icon under jobIconBase by rank and law or chaos, without clearing earlier
        /// children or keeping a reference.
        /// </summary>
        private void SetJobIcon()
        {
            if(m_cardInfo.jobRank == 1)
            {
                var jobBasisIcon = Instantiate(jobBasisIconPrefab);
                jobBasisIcon.transform.SetParent(jobIconBase.transform);
                jobBasisIcon.transform.localPosition = Vector3.zero;
                jobBasisIcon.transform.localScale = Vector3.one;
                jobBasisIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                if(0 < m_cardInfo.law) jobBasisIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                else if(0 < m_cardInfo.chaos) jobBasisIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
            }
            else if (m_cardInfo.jobRank == 2)
            {
                if(0 < m_cardInfo.law)
                {
                    var jobSeniorHolyIcon = Instantiate(jobSeniorHolyIconPrefab);
                    jobSeniorHolyIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorHolyIcon.transform.localPosition = Vector3.zero;
                    jobSeniorHolyIcon.transform.localScale = Vector3.one;
                    jobSeniorHolyIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                    
                }
                else if(0 < m_cardInfo.chaos)
                {
                    var jobSeniorDarkIcon = Instantiate(jobSeniorDarkIconPrefab);
                    jobSeniorDarkIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorDarkIcon.transform.localPosition = Vector3.zero;
                    jobSeniorDarkIcon.transform.localScale = Vector3.one;
                    jobSeniorDarkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }

        /// <summary>
        /// 閉じるボタンを押した時の処理
        /// </summary>
        private void OnClickCloseButton()
        {
            // The callback is optional and runs before this view removes itself.
            if(m_onCloseWindow != null)
            {
                m_onCloseWindow();
            }
            RemoveSelf();
        }

    }
}
