/*
 * Drives one tile in the background list: its icon, a sold-out overlay, a "new" marker and a grey
 * tint that shows selection. Awake hooks the button, and Setup later assigns the shop, price and
 * list index. A click passes those back through onClickEvent together with the selection state as
 * it was before the click. The owning list decides the new state and applies it through
 * ChangeSelect.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyBackGroundItemButton : MonoBehaviour
    {
        /// <summary>
        /// Arguments are shop, price, index in the list, and whether this tile was selected at the
        /// moment it was clicked.
        /// </summary>
        public event Action<Shop, Shop.Price, int, bool> onClickEvent;

        [SerializeField]
        private Button itemButton;
        [SerializeField]
        private GameObject soldOutObject;
        [SerializeField]
        private Animator statusAnimator;

        private Shop shop;
        private Shop.Price price;
        private int index;
        private bool isSelect;

        public void Awake()
        {
            // Tiles start unselected, so the first ChangeSelect(false) is skipped by its early
            // return.
            isSelect = false;

            this.itemButton.OnClickAsObservable().Subscribe(_ => onClick());
        }

        public void Setup(Shop shop, Shop.Price price, int index)
        {
            this.index = index;
            this.shop = shop;
            this.price = price;
            // With a null shop the index and price are still stored, but the icon, sold-out
            // overlay and new marker keep whatever they showed before.
            if (this.shop == null)
                return;

            // Uses the background icon path, not the item icon path. int.Parse throws on a
            // non-numeric iconId.
            itemButton.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetBackGroundIconPath(int.Parse(this.shop.iconId)), BundleCacheLevel.MIN);

            if (!this.shop.soldOutFlg)
                soldOutObject.SetActive(false);
            else
                soldOutObject.SetActive(true);

            if (this.shop.newFlg)
            {
                SetNewState();
            }
            else
            {
                SetNotNewState();
            }
        }

        /// <summary>
        /// The early return skips a repeat of the same state. Selected tiles are tinted grey and
        /// unselected tiles white.
        /// </summary>
        public void ChangeSelect(bool isSelect)
        {
            if (this.isSelect == isSelect)
                return;
            this.isSelect = isSelect;

            itemButton.image.color = this.isSelect ? Color.grey : Color.white;
        }

        public void SetNewState()
        {
            this.statusAnimator.gameObject.SetActive(true);
        }

        public void SetNotNewState()
        {
            this.statusAnimator.gameObject.SetActive(false);
        }

        //  =============================  Event Method   =============================

        /// <summary>
        /// ボタンクリック.
        /// </summary>
        private void onClick()
        {
            if (this.onClickEvent == null)
                return;
            // Nothing is raised when no listener is attached, so the tile's look does not change
            // on click by itself.
            this.onClickEvent(this.shop, this.price, this.index, this.isSelect);
        }
    }
}
