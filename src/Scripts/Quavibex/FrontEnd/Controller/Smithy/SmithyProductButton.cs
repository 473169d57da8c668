/*
 * Shows a product tile in the smithy list: a recipe's icon, a selection marker and a hover
 * overlay. Clicks are reported through onClickProductEvent with the recipe, its list index and
 * whether the owner had already marked the tile selected. Two flags are set from different sides:
 * isOnButton by the tile's own click, and isClickButton by the owner through SetSelectProduct.
 * SetUnselectProduct clears both, plus the hover flag, so the tile accepts a click again.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyProductButton : MonoBehaviour, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        [SerializeField]
        Button productButton;

        [SerializeField]
        Image productImage;

        [SerializeField]
        Image stateImage;

        [SerializeField]
        GameObject mouseOver;

        [SerializeField]
        Sprite selectSprite;

        [SerializeField]
        GameObject attributeObject;

        [SerializeField]
        AttributeIcon attributePrefab;

        private AttributeIcon attributeIcon;

        /// <summary>
        /// Selection state set by the owner; while it is true, the pointer handlers leave
        /// isOverButton unchanged.
        /// </summary>
        private bool isClickButton = false;

        private bool isOverButton;

        /// <summary>
        /// Set by the tile's own click, and blocks further clicks until SetUnselectProduct clears
        /// it.
        /// </summary>
        private bool isOnButton;

        public Recipe recipeData;

        /// <summary>
        /// Stays 0 until SetIndex runs, and is passed through unchanged in the click event.
        /// </summary>
        private int index;

        public event System.Action<Recipe, int, bool> onClickProductEvent;

        private void Awake()
        {
            isClickButton = false;
            isOnButton = false;
        }

        public void Setup(Recipe productData)
        {
            this.recipeData = productData;

            // A new click subscription is added on every Setup call, whereas UpdateEquipmentData
            // swaps the recipe and icon without adding one.
            productButton.OnClickAsObservable().Subscribe(_ => OnClick());

            productImage.gameObject.SetActive(true);
			// iconId must parse as a long; otherwise long.Parse throws before the state marker is
			// hidden and SetAttribute runs.
			productImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(recipeData.iconId)), BundleCacheLevel.MIN);
            stateImage.gameObject.SetActive(false);

            SetAttribute();
        }

        public void SetAttribute()
        {
            // 武器以外は属性は持っていないので表示しない
            if (recipeData.part != 0)
            {
                return;
            }
        }

        public void UpdateEquipmentData(Recipe productData)
        {
            this.recipeData = productData;

            productImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(recipeData.iconId)), BundleCacheLevel.MIN);

            SetAttribute();
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        public Recipe GetProduct()
        {
            return this.recipeData;
        }

        /// <summary>
        /// Matches by exact string equality against recipeId.
        /// </summary>
        public bool CheckProductId(string productId)
        {
            return recipeData.recipeId == productId;
        }

		public void SetSelectProduct()
		{
			this.isClickButton = true;
            stateImage.gameObject.SetActive(true);
            stateImage.sprite = selectSprite;
		}

		public void SetUnselectProduct()
		{
			this.isClickButton = false;
			this.isOverButton = false;
            this.isOnButton = false;
            stateImage.gameObject.SetActive(false);
		}

		public bool GetSelect()
		{
			return this.isClickButton;
		}

        #region UIEvent

        private void OnClick()
        {
            // A second click before SetUnselectProduct is ignored, so the event fires at most once
            // per selection cycle.
            if (isOnButton)
            {
                return;
            }

            this.isOnButton = true;
            stateImage.gameObject.SetActive(true);
            stateImage.sprite = selectSprite;

            // The selection marker is already shown at this point, even when no listener is
            // attached.
            if (this.onClickProductEvent == null)
            {
                return;
            }
            this.onClickProductEvent(this.recipeData, index, this.isClickButton);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The overlay toggles on every enter and exit whatever the selection state; while
            // selected, only the flag update is skipped.
            mouseOver.SetActive(true);
            if (isClickButton)
            {
                return;
            }
            if (isOverButton)
            {
                return;
            }
            this.isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            mouseOver.SetActive(false);
            if (isClickButton)
            {
                return;
            }
            if (!isOverButton)
            {
                return;
            }
            this.isOverButton = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Pointer-up is ignored entirely unless ConfigService reports IsSP. When it does, the
            // handler hides the overlay and clears the hover flag the same way an exit would.
            if (!ConfigService.Instance.General.IsSP()) return;
            mouseOver.SetActive(false);
            if (isClickButton)
            {
                return;
            }
            if (!isOverButton)
            {
                return;
            }
            this.isOverButton = false;
        }
    }
}
#endregion
