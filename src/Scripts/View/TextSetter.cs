/*
 * Fills the attached Text with the localized string for textId from LanguageService, once on Start
 * and again whenever TextId is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Text), typeof(CanvasRenderer))]
    public class TextSetter : MonoBehaviour
    {
        [SerializeField]
        string textId = string.Empty;
        
        public string TextId
        {
            get
            {
                return textId;
            }
            set
            {
                textId = value;
                // The setter refreshes at once, so a change after Start appears without any
                // further call.
                UpdateText();
            }
        }

        public void Start()
        {
            UpdateText();
        }

        public void UpdateText()
        {
            GetComponent<Text>().text = LanguageService.Instance.Text(textId);
        }
    }
}
