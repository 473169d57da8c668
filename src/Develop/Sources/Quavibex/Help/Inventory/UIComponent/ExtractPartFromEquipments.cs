/*
 * Wraps one equipment part button with two looks. Select marks it chosen and stops it taking
 * clicks, and Release makes it clickable again with its normal sprite. EquipmentTab calls these so
 * one part button is selected at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class ExtractPartFromEquipments : MonoBehaviour
    {
        private Button button;

        [SerializeField]
        private Sprite mouseOff;

        [SerializeField]
        private Sprite selected;

        public Button Button
        {
            // The Button is looked up on first access and cached.
            get { return this.button == null ? (this.button = this.GetComponent<Button>()) : this.button; }
        }

        public void Select()
        {
            this.Button.interactable = false;
            this.Button.image.sprite = this.selected;
        }

        public void Release()
        {
            this.Button.interactable = true;
            this.Button.image.sprite = this.mouseOff;
        }
    }
}
