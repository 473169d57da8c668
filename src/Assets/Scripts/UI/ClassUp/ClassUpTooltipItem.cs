/*
 * Sets the text label of a tooltip to a given name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ClassUpTooltipItem : MonoBehaviour
    {
        [SerializeField] private Text nameText;
    
        public void Setup(string name)
        {
            nameText.text = name;
        }
    }
}
