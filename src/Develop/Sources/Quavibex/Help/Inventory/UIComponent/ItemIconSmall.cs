/*
 * Extends ItemIcon into a grid cell that reports hover and click through callbacks given to
 * Initialize. It keeps the hover, selected, new and equipped markers in step. Equipment that is
 * currently equipped, meaning it has a non-null card_seq_id, becomes non-interactable and ignores
 * selection changes. The owner moves the selected marker through SetSelectedState and
 * ReleaseSelectedState.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class ItemIconSmall : ItemIcon,
                                 IPointerEnterHandler,
                                 IPointerExitHandler,
                                 IPointerClickHandler
    {
        private Button button;

        [SerializeField]
        private Image mouseOnImage;

        [SerializeField]
        private Image selectedImage;

        [SerializeField]
        private Text quantity;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private GameObject equipmentNowText;

        private Action<JsonObject> onPointerEnter;
        private Action onPointerExit;
        private Action<JsonObject, ItemIconSmall> onPointerClick;

        public Button Button
        {
            get { return this.button == null ? (this.button = this.GetComponent<Button>() ) : this.button; }
        }

        public bool EquipNow
        { 
            get; private set;
        }

        public void Initialize(JsonObject item, Action<JsonObject> onPointerEnter, Action onPointerExit, Action<JsonObject, ItemIconSmall> onPointerClick)
        {
            base.Initialize( item );

            this.mouseOnImage.gameObject.SetActive(false);
            this.selectedImage.gameObject.SetActive(false);

            // The click callback is stored only when IsSP is true; otherwise a fresh icon keeps it
            // null and OnPointerClick does nothing.
            if (ConfigService.Instance.General.IsSP() == true)
            {
                this.onPointerClick = onPointerClick;
            }

            this.onPointerEnter = onPointerEnter;
            this.onPointerExit = onPointerExit;

            // Example: an item with equipment_id and card_seq_id 42 counts as equipped; one with
            // equipment_id but no card_seq_id key, or a null value, does not.
            this.EquipNow = item.dictionary.ContainsKey("equipment_id") == true && item.dictionary.ContainsKey("card_seq_id") == true && item["card_seq_id"] != null;

            // Only non-equipment items show a quantity.
            if( item.dictionary.ContainsKey( "equipment_id" ) == false )
            {
                this.SetQuantity(item);
            }
            this.SetNew(item);
            this.SetEquipmentState(item);
        }

        private void SetQuantity(JsonObject item)
        {
            this.quantity.gameObject.SetActive(true);
            this.quantity.text = item["quantity"];
        }

        private void SetNew( JsonObject item )
        {
            this.newIcon.SetActive( item["new"] );
        }

        private void SetEquipmentState(JsonObject item)
        {
            this.equipmentNowText.SetActive(this.EquipNow);
            this.Button.interactable = !this.EquipNow;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (this.onPointerEnter != null)
			{
				// The hover image stays off for selected or equipped icons, but the callback still
				// runs for them.
				if (this.IsSelected == false && this.EquipNow == false)
				{
					this.mouseOnImage.gameObject.SetActive(true);
				}

				this.onPointerEnter(this.Item);
			}
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.onPointerExit != null)
			{
				if (this.IsSelected == false && this.EquipNow == false)
				{
					this.mouseOnImage.gameObject.SetActive(false);
				}

				this.onPointerExit();
			}
        }

        public void OnPointerClick(PointerEventData eventData)
        {
			if (this.onPointerClick != null)
			{
				if (this.IsSelected == false && this.EquipNow == false)
				{
					this.mouseOnImage.gameObject.SetActive(false);
				}

				this.onPointerClick(this.Item, this);
			}
        }

        public void SetSelectedState(bool forcibly = false)
        {
            if (this.EquipNow == true)
            {
                return;
            }

            // Without forcibly the state toggles; with forcibly it is set to true. Example: false
            // becomes true and shows the selected image; a second plain call turns it back to
            // false and shows the hover image instead.
            this.IsSelected = forcibly ? true : !this.IsSelected;

            this.mouseOnImage.gameObject.SetActive(!this.IsSelected);
            this.selectedImage.gameObject.SetActive(this.IsSelected);

            // Selecting an icon also clears its new marker.
            this.newIcon.gameObject.SetActive( false );
        }

        public void ReleaseSelectedState()
        {
            // Equipped icons keep their markers untouched.
            if (this.EquipNow == true)
            {
                return;
            }

            this.IsSelected = false;
            this.mouseOnImage.gameObject.SetActive(false);
            this.selectedImage.gameObject.SetActive(false);
        }
    }
}
