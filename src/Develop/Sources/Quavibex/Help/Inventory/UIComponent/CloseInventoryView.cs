/*
 * Swaps the close button's sprite while the pointer hovers over it, using the serialized button
 * rather than one looked up on this object. It reacts only to pointer enter and exit, not to
 * clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class CloseInventoryView : MonoBehaviour,
                                      IPointerEnterHandler,
                                      IPointerExitHandler
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private Sprite mouseOffSprite;

        [SerializeField]
        private Sprite mouseOnSprite;

        public void OnPointerEnter( PointerEventData eventData )
        {
            this.button.image.sprite = this.mouseOnSprite;
        }

        public void OnPointerExit( PointerEventData eventData )
        {
            this.button.image.sprite = this.mouseOffSprite;
        }
    }
}
