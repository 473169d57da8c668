/*
 * Shows the material category of the inventory and lets the player sell the selected material. It
 * adds price fields to the detail panel and keeps the sale button enabled only while an icon is
 * selected. A click opens a single-item or multi-item sale modal, chosen by the shown quantity.
 * After a sale the modal calls ReloadMaterial, which fetches the material list again over RPC,
 * rebuilds the icons and reselects the sold item if it still exists. Sort and filter settings are
 * restored and saved as in the other categories, under their own key.
 */
namespace Quavibex
{
    using Quavibex.Commands;
    using Quavibex.Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// インベントリ 素材表示クラス
    /// </summary>
    public class MaterialBackground : InventoryBackground
    {
        [SerializeField]
        private Text money = null;

        [SerializeField]
        private Text battleCoin = null;

        [SerializeField]
        private SwitchableImage coinIcon = null;

        [SerializeField]
        private Button saleButton = null;

        [SerializeField]
        private ItemIcon itemIconLarge = null;

        [SerializeField]
        private Text itemName = null;

        [SerializeField]
        private Text description = null;

        [SerializeField]
        private Text quantity = null;

        [SerializeField]
        private Text price = null;

        [SerializeField]
        private Text priceIfAllSaled = null;
        
        /// <summary>
        /// Item id of the material last sent to a sale modal; the reload uses it to find the same
        /// item again.
        /// </summary>
        private int saleItemId = 0;

        void Start()
        {
            int value = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortInventoryMaterial");

            // Same packing the save in SetSortFilter writes: 2031 decodes to order 1, condition 3
            // and filter 2.
            int order = value % 10;
            int cond = (value / 10) % 100;
            int filter = value / 1000;
            
            // This screen uses the All condition set and the Material filter set.
            sortFilterButton.SetupItem((SortItem.eConditionType)cond, (SortItem.eOrderType)order, (FilterItem.eFilterType)filter, SetSortFilter, SetSortFilter, 
                SortFilterView.ItemShowConditionType.All, SortFilterView.ItemShowFilterType.Material);

            money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
            battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
            HideItemInfoField();

            saleButton.UpdateAsObservable().Subscribe(_ =>
            {
                // Checked every frame, so the button follows selection changes without separate
                // events.
                saleButton.interactable = (0 < GetSelectedIconNum()) ? true : false;
            });

            saleButton.OnClickAsObservable().Subscribe(_ =>
            {
                // The id is stored so ReloadMaterial can find the item after the list is rebuilt.
                saleItemId = (int)icons.Find(i => (i.IsSelected == true)).Item["item_id"];

                // The choice rests on the quantity text from the last SetItemInfo call. A quantity
                // of exactly "1" opens the single-item sale view; anything else opens the
                // multi-item view.
                if (quantity.text == "1")
                {
                    SaleMaterialView.Context context = new SaleMaterialView.Context();
                    context.icon = icons.Find(i => (i.IsSelected == true));
                    context.callback = ReloadMaterial;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
                else
                {
                    SaleMaterialsView.Context context = new SaleMaterialsView.Context();
                    context.icon = icons.Find(i => (i.IsSelected == true));
                    context.callback = ReloadMaterial;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
            });
        }

        public override void RefreshBackground()
        {
            base.RefreshBackground();
            money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
            battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
        }

        public override void InitializeItemIcon(JsonObject item, ItemIconSmall icon)
        {
            icon.Initialize(item, SetItemInfo, OnPointerExit, SwitchItemInfoVisible);
            Button button = icon.gameObject.GetComponent<Button>();
            button.OnClickAsObservable().Subscribe(_ =>
            {
                // Releases every other icon's selection and then calls SetSelectedState(false) on
                // the clicked one, whatever its current state.
                icons.FindAll(i => (i != icon)).ForEach(i => i.ReleaseSelectedState());
                icon.SetSelectedState(false);
                
            });
        }

        public override void SetItemInfo(JsonObject item)
        {
            ShowItemInfoField();
            subCategoryName.ChangeSubCategoryText((string)item["sub_category"]);
            itemIconLarge.Initialize(item);
            SetItemName(itemName, (string)item["item_name"], 14);
            description.text = (string)item["description"];
            quantity.text = (string)item["quantity"];
            price.text = (string)item["price"];
            // Total if everything is sold, computed in int as price × quantity; for example, price
            // 30 and quantity 5 show 150.
            priceIfAllSaled.text = ((int)item["price"] * (int)item["quantity"]).ToString();
            // price_type chooses the coin texture and is passed as a string.
            coinIcon.ChangeTexture(item["price_type"].ToString());
        }

        public override void SetSortFilter()
        {
            List<Models.ItemBox> setItem = new List<Models.ItemBox>();

            items.ForEach(dictionary =>
            {
                var item = new Models.ItemBox((JsonDictionary)dictionary);
                setItem.Add(item);
            });

            var sortFilterList = FilterItem.GetFilterItem(setItem, sortFilterButton.ItemFilterType);
            sortFilterList = SortItem.GetItemSortList(sortFilterList, sortFilterButton.ItemConditionType, sortFilterButton.ItemOrderType);
            // Icons are detached before AllChildDestroy because the loop below re-adds the same
            // objects; icons whose items were filtered out stay off the pager.
            icons.ForEach(icon => { scrollPager.RemoveChild(icon.gameObject); });
            scrollPager.AllChildDestroy();

            for (int i = 0; i < sortFilterList.Count; i++)
            {
                for (int j = 0; j < icons.Count; j++)
                {
                    if ((long)icons[j].Item["item_id"] == sortFilterList[i].itemId)
                    {
                        scrollPager.SetChild(icons[j].gameObject);
                        break;
                    }
                }
            }

            // Padding follows the filtered count, not the count of all items.
            SetNeedEmptyIcons(sortFilterList.Count);
            scrollPager.SetForcePageOne();

            //ソート＆フィルターの保存
            int value = (int)sortFilterButton.ItemOrderType + (int)sortFilterButton.ItemConditionType * 10 + (int)sortFilterButton.ItemFilterType * 1000;
            // Encodes as order + condition × 10 + filter × 1000, matching Start, and writes the
            // value to disk at once.
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortInventoryMaterial", value);
            SingletonComponent<SaveDataService>.Instance.Save();
        }

        public void ReloadMaterial()
        {
            StartCoroutine(_ReloadMaterial());
        }

        private IEnumerator _ReloadMaterial()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            // Waits for the RPC to finish before the response is read.
            yield return rpc.CallWait(Commands.ItemBox.GetMaterialItemsAll(true), response);
            // A primitive result is treated as a failure: an error is shown and the current icons
            // are kept.
            if (response.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "素材取得エラー");
                yield break;
            }
            // Rebuilds the icons from the new list, keeping the category name and maxCount.
            // loadBoosterType and onCloseWindow are reset to their defaults.
            Initialize(response.result.collection, categoryName, maxCount);

            // These lines replace the capped text RefreshBackground has just set with the plain
            // number.
            money.text = SingletonComponent<UserService>.Instance.resource.money.ToString();
            battleCoin.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();

            var saleIcon = icons.Find(i => (int)i.Item["item_id"] == saleItemId);
            if (saleIcon == null)
            {
                HideItemInfoField(false);
            }
            else
            {
                // Otherwise the sold item is shown again, with its new quantity and price total.
                saleIcon.SetSelectedState(false);
                SetItemInfo(saleIcon.Item);
            }
        }
    }
}
