/*
 * Shows a job name and a job icon inside a frame, and hands back the UI objects that make up the
 * frame. Setup stores the card and sets the name text, then SetJobIcon clears jobIconBase and
 * builds one icon from one of three prefabs, chosen by the card's job rank and whether law or
 * chaos is positive. GetGoList reads both m_cardInfo and m_jobIcon, so it must be called after
 * Setup. For rank 1 it returns the icon's direct children instead of the icon root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ClassUpEffectJobFrame : MonoBehaviour
    {
        [SerializeField] private Image frame;
        [SerializeField] private Text jobNameText;
        [SerializeField] private GameObject jobIconBase;
        [SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField] private JobBasisIcon jobBasisIconPrefab;
        private Quavibex.Models.Card m_cardInfo;
        /// <summary>
        /// Icon built by the last SetJobIcon call. It is left unchanged when the rank is neither 1
        /// nor 2, or when the rank is 2 with neither law nor chaos positive.
        /// </summary>
        private GameObject m_jobIcon;
        
        public void Setup(Quavibex.Models.Card cardInfo, string jobName)
        {
            m_cardInfo = cardInfo;
            jobNameText.text = jobName;
            
            SetJobIcon();
        }
        
        /// <summary>
        /// Order of the result is frame, name text, then the icon. For rank 1 the icon contributes
        /// each of its direct children, not its root. Other ranks add the icon root as one entry.
        /// </summary>
        public List<GameObject> GetGoList()
        {
            List<GameObject> result = new List<GameObject>();
            result.Add(frame.gameObject);
            result.Add(jobNameText.gameObject);
            if(m_cardInfo.jobRank == 1)
            {
                foreach (Transform value in m_jobIcon.transform) 
                {
                    result.Add(value.gameObject);
                }
            }
            else
            {
                result.Add(m_jobIcon.gameObject);
            }
            return result;
        }
            
        
        private void SetJobIcon()
        {
            // Clears whatever an earlier Setup placed here, so repeated Setup calls leave a single
            // icon. Destroy is deferred until the end of the frame, so old children still exist
            // briefly.
            foreach (Transform value in jobIconBase.transform) 
            {
                Destroy(value.gameObject);
            }
            
            if(m_cardInfo.jobRank == 1)
            {
                var jobBasisIcon = Instantiate(jobBasisIconPrefab);
                // SetParent keeps the world transform by default, so the local position and scale
                // are reset right after to centre the icon at unit scale inside the base.
                jobBasisIcon.transform.SetParent(jobIconBase.transform);
                jobBasisIcon.transform.localPosition = Vector3.zero;
                jobBasisIcon.transform.localScale = Vector3.one;
                jobBasisIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                // Law is checked first; a card with neither law nor chaos above zero shows no
                // count.
                if(0 < m_cardInfo.law) jobBasisIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                else if(0 < m_cardInfo.chaos) jobBasisIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                m_jobIcon = jobBasisIcon.gameObject;
            }
            else if (m_cardInfo.jobRank == 2)
            {
                // Rank 2 picks the holy prefab when law is positive and the dark prefab when chaos
                // is positive. No icon is made when both are zero.
                if(0 < m_cardInfo.law)
                {
                    var jobSeniorHolyIcon = Instantiate(jobSeniorHolyIconPrefab);
                    jobSeniorHolyIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorHolyIcon.transform.localPosition = Vector3.zero;
                    jobSeniorHolyIcon.transform.localScale = Vector3.one;
                    jobSeniorHolyIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = jobSeniorHolyIcon.gameObject;
                    
                }
                else if(0 < m_cardInfo.chaos)
                {
                    var jobSeniorDarkIcon = Instantiate(jobSeniorDarkIconPrefab);
                    jobSeniorDarkIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorDarkIcon.transform.localPosition = Vector3.zero;
                    jobSeniorDarkIcon.transform.localScale = Vector3.one;
                    jobSeniorDarkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = jobSeniorDarkIcon.gameObject;
                }
            }
        }
        
    }
}
