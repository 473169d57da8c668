/*
 * Shows a badge count on a header button. Start resets the count and makes the button
 * interactable, and updateInformation stores a new count and then shows, hides or caps the badge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class HeaderButton : MonoBehaviour {

        [System.Serializable]
        private class InformationData {
            public GameObject   m_information;
            public Text		    m_informationText;
            
            public HeaderButtonType m_eButtonType;
        }

        private enum HeaderButtonType {
            MISSION = 0,
            TOOL,
            SHOP,
            SETTING,
            NOTICE,
        }

        private Button m_button;

        [SerializeField]
        private InformationData m_informationData;

        public int test = 0;

        /// <summary>
        /// Looks up the Button once and caches it in m_button.
        /// </summary>
        public Button button
        {
            get{
                if (m_button != null){ return m_button; }
                return this.m_button = GetComponent<Button>();
            }
        }

        int m_informationNum = 0;

        /// <summary>
        /// Setting this property only stores the value; the badge changes only through
        /// updateInformation.
        /// </summary>
        public int informationNum
        {
            get { return m_informationNum; }
            set { m_informationNum = value; }
        }

        /// <summary>
        /// The button getter must run first here, because it fills m_button, which the later line
        /// uses directly.
        /// </summary>
        private void Start()
        {
            button.interactable = false;
            m_informationNum = 0;
            
            if (m_informationData == null)
            {
                m_informationData.m_information.SetActive(false);
            }

            m_button.interactable = true;

            return;
        }

        /// <summary>
        /// A count of zero or less hides the badge, 1 to 99 shows the number, and anything larger
        /// shows the capped label. For example, 5 shows 5 and 150 shows 99+.
        /// </summary>
        public void updateInformation(int informationNum)
        {
            if (m_informationData == null) 
            {
                m_informationData.m_information.SetActive(false);
                return;
            }

            m_informationNum = informationNum;

            if (m_informationNum <= 0) 
            {
                m_informationData.m_information.SetActive(false);
            }
            else if (m_informationNum > 99)
            {
                m_informationData.m_information.SetActive(true);
                m_informationData.m_informationText.text = "99+";
            }
            else 
            {
                m_informationData.m_information.SetActive(true);
                m_informationData.m_informationText.text = m_informationNum.ToString();
            }

            return;
        }
    }
}
