/*
 * Shows a hover highlight on a button icon while the pointer is over it. The shared mouseOn image
 * is moved under whichever icon the pointer enters and hidden on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// The Button requirement lets the pointer handlers act on a clickable icon.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class MessageIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image mouseOn;

        private Image image;

        private Image Image
        {
            get
            {
                return image ?? (image = GetComponent<Image>());
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.mouseOn.gameObject.SetActive(true);
            // Because the highlight is reparented and centered on each enter, one image can follow
            // several icons.
            this.mouseOn.transform.SetParent(this.transform);
            this.mouseOn.transform.localPosition = Vector3.zero;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Only hides the highlight; it stays parented to the last icon entered.
            this.mouseOn.gameObject.SetActive(false);
        }
    }
}
