/*
 * Shows the furniture category of the inventory as a pager of item icons, together with the
 * player's money and battle coin totals and a detail panel for one item. Start restores the sort
 * and filter choice saved under this screen's own key. Each later change to that choice reorders
 * the icons, pads the grid with empty icons and saves the choice again. The base class builds the
 * icons through InitializeItemIcon and calls SetSortFilter whenever the icons are rebuilt.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ 家具表示クラス
    /// </summary>
    public class FurnitureBackground : InventoryBackground
    {
        [SerializeField]
        private Text money = null;

        [SerializeField]
        private Text battleCoin = null;

        [SerializeField]
        private ItemIcon itemIconLarge = null;

        [SerializeField]
        private Text itemName = null;

        [SerializeField]
        private Text description = null;

        [SerializeField]
        private Text quantity = null;
        
        private void Start()
        {
            int value = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortInventoryFurniture");

            // The saved value packs three settings as decimal digits: order in the ones digit,
            // condition in the tens and hundreds, and filter from the thousands up. For example,
            // 2031 gives order 1, condition 3 and filter 2.
            int order = value % 10;
            int cond = (value / 10) % 100;
            int filter = value / 1000;
            
            money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
            battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
            
            // SetSortFilter is passed as both callbacks, so either kind of change re-sorts the
            // icons and re-saves the choice. This screen uses the NotPrice condition set and the
            // Ornament filter set.
            sortFilterButton.SetupItem((SortItem.eConditionType)cond, (SortItem.eOrderType)order, (FilterItem.eFilterType)filter, SetSortFilter, SetSortFilter, 
                SortFilterView.ItemShowConditionType.NotPrice, SortFilterView.ItemShowFilterType.Ornament);

            // With exactly one icon selected this shows that icon's item instead of hiding the
            // panel.
            HideItemInfoField();
        }

        public override void RefreshBackground()
        {
            base.RefreshBackground();
            // The base refresh rebuilds the icons first; the currency texts are then read again
            // from UserService and capped by GetResourceText.
            money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
            battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
        }

        public override void InitializeItemIcon(JsonObject item, ItemIconSmall icon)
        {
            icon.Initialize(item, SetItemInfo, OnPointerExit, SwitchItemInfoVisible);
            Button button = icon.gameObject.GetComponent<Button>();
            // If the clicked icon wasn't selected, every icon's selection is released first, this
            // one included, and then SetSelectedState(false) is called on it.
            button.OnClickAsObservable().Subscribe(_ =>
            {
                if (icon.IsSelected)
                {
                    icon.SetSelectedState(false);
                }
                else
                {
                    icons.ForEach(i => i.ReleaseSelectedState());
                    icon.SetSelectedState(false);
                }
            });
        }

        public override void SetItemInfo(JsonObject item)
        {
            ShowItemInfoField();
            subCategoryName.ChangeSubCategoryText((string)item["sub_category"]);
            itemIconLarge.Initialize(item);
            // Names longer than 14 characters switch the text to best fit.
            SetItemName(itemName, (string)item["item_name"], 14);
            description.text = (string)item["description"];
            quantity.text = (string)item["quantity"];
        }

        public override void SetSortFilter()
        {
            List<ItemBox> setItem = new List<ItemBox>();

            items.ForEach(dictionary =>
            {
                var item = new ItemBox((JsonDictionary)dictionary);
                setItem.Add(item);
            });

            var sortFilterList = FilterItem.GetFilterItem(setItem, sortFilterButton.ItemFilterType);
            sortFilterList = SortItem.GetItemSortList(sortFilterList, sortFilterButton.ItemConditionType, sortFilterButton.ItemOrderType);
            // Icons are detached before AllChildDestroy because the loop below re-adds the same
            // objects; empty icons from the previous layout are not detached.
            icons.ForEach(icon => { scrollPager.RemoveChild(icon.gameObject); });
            scrollPager.AllChildDestroy();

            for (int i = 0; i < sortFilterList.Count; i++)
            {
                for (int j = 0; j < icons.Count; j++)
                {
                    // Puts icons back in sorted order by matching item_id. Icons whose items were
                    // filtered out are not re-added, and the first icon with a matching id wins.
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
            // Encodes as Start decodes: order + condition × 10 + filter × 1000. This round-trips
            // only while order stays below 10 and condition below 100, and the value is written to
            // disk at once.
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortInventoryFurniture", value);
            SingletonComponent<SaveDataService>.Instance.Save();
        }
    }
}
