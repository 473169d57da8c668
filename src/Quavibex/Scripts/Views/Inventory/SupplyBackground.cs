/*
 * Shows the supply category of the inventory and lets the player use the selected supply. Items
 * with a sub_category from 3200 to 3299 appear in a second detail panel with a texture loaded from
 * an asset bundle. Sub_category 3501 and all other items share the regular panel, each with its
 * own notice. The use button follows the selected item's can_use flag, and a click opens one of
 * three modal views chosen by sub_category and multiple_use. After use, the two non-background
 * modals call ReloadSupply, which fetches the supplies again, rebuilds the icons and reselects the
 * used item if it remains.
 */
namespace Quavibex
{
    using Quavibex.Commands;
    using Quavibex.Models;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;

    public class SupplyBackground : InventoryBackground
    {
        [SerializeField]
        private ItemIcon itemIconLarge = null;

        [SerializeField]
        private Text itemName = null;

        [SerializeField]
        private Text notice = null;

        [SerializeField]
        private Text description = null;

        [SerializeField]
        private Text quantity = null;

        [SerializeField]
        private Text bgItemName = null;

        [SerializeField]
        private Text bgNotice = null;

        [SerializeField]
        private Text bgDescription = null;

        [SerializeField]
        private ItemSubCategory bgSubCategory = null;

        [SerializeField]
        private GameObject supplyInfo = null;

        [SerializeField]
        private GameObject backgroundSupplyInfo = null;

        [SerializeField]
        private RawImage backgroundSupplyImage = null;

        [SerializeField]
        private GameObject quantityContainer = null;

        [SerializeField]
        private Text money = null;

        [SerializeField]
        private Text battleCoin = null;

        [SerializeField]
        private Button useButton = null;

        /// <summary>
        /// Item id of the supply last sent to a use modal; the reload reads it to reselect the
        /// item.
        /// </summary>
        private int useItemId = 0;

        void Start()
        {
            int value = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortInventorySupply");

            // Same digit packing the save in SetSortFilter writes: 2031 decodes to order 1,
            // condition 3 and filter 2.
            int order = value % 10;
            int cond = (value / 10) % 100;
            int filter = value / 1000;

            // This screen uses the NotPrice condition set and the Supply filter set.
            sortFilterButton.SetupItem((SortItem.eConditionType)cond, (SortItem.eOrderType)order, (FilterItem.eFilterType)filter, SetSortFilter, SetSortFilter, 
                SortFilterView.ItemShowConditionType.NotPrice, SortFilterView.ItemShowFilterType.Supply);
            
            money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
            battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
            HideItemInfoField();

            useButton.UpdateAsObservable().Subscribe(_ =>
            {
                var icon = icons.Find(i => (i.IsSelected == true));
                
                // Enabled only when some icon is selected and its item has can_use equal to 1;
                // checked every frame.
                if ( (icon != null) && ((int)icon.Item["can_use"] == 1))
                {
                    useButton.interactable = true;
                }
                else
                {
                    useButton.interactable = false;
                }
            });

            useButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Stored so ReloadSupply can find the same item after the rebuild.
                useItemId = (int)icons.Find(i => (i.IsSelected == true)).Item["item_id"];
                var icon = icons.Find(i => (i.IsSelected == true));

                // A sub_category from 3200 to 3299 takes the background path: 3250 does, 3300
                // doesn't. That modal gets no reload callback, so the list isn't refreshed from
                // here after it.
                if ( (3200 <= (int)icon.Item["sub_category"]) && ((int)icon.Item["sub_category"] < 3300))
                {
                    UseBackgroundSupplyView.Context context = new UseBackgroundSupplyView.Context();
                    context.icon = icons.Find(i => (i.IsSelected == true));
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
                else if ((int)icon.Item["multiple_use"] == 0)
                {
                    // multiple_use 0 chooses the single-use view, and any other value the
                    // multi-use view; both reload the list when done.
                    UseSupplyView.Context context = new UseSupplyView.Context();
                    context.icon = icons.Find(i => (i.IsSelected == true));
                    context.callback = ReloadSupply;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
                else
                {
                    UseSuppliesView.Context context = new UseSuppliesView.Context();
                    context.icon = icons.Find(i => (i.IsSelected == true));
                    context.callback = ReloadSupply;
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
                if (icon.IsSelected)
                {
                    icon.SetSelectedState(false);
                }
                else
                {
                    // If the clicked icon wasn't selected, every icon's selection is released
                    // first, this one included, and then SetSelectedState(false) is called on it.
                    icons.ForEach(i => i.ReleaseSelectedState());
                    icon.SetSelectedState(false);
                }
            });
        }

        public override void SetItemInfo(JsonObject item)
        {
            // Uses the same 3200–3299 range as the use button, so the panel and the modal agree on
            // which items are backgrounds.
            var isBackground = (3200 <= (int)item["sub_category"]) && ((int)item["sub_category"] < 3300);

            ShowItemInfoField();
            subCategoryName.ChangeSubCategoryText((string)item["sub_category"]);
            itemIconLarge.Initialize(item);
            
            if (isBackground)
            {
                // The texture load runs as a coroutine, and the text fields below are filled
                // without waiting for it.
                StartCoroutine(SetBackground(item));
                SetItemName(bgItemName, (string)item["item_name"], 14);
                bgNotice.text = "背景絵巻は使用しても失われません";
                bgDescription.text = (string)item["description"];
                bgSubCategory.ChangeSubCategoryText((string)item["sub_category"]);
                // Only one of the two panels is active at a time; background items show no
                // quantity.
                supplyInfo.SetActive(false);
                backgroundSupplyInfo.SetActive(true);
            }
            else if ((int)item["sub_category"] == 3501)
            {
                // Sub_category 3501 uses the regular panel and differs from the final branch only
                // in its notice text.
                SetItemName(itemName, (string)item["item_name"], 14);
                notice.text = "八咫烏衣装は使用しても失われません";
                description.text = (string)item["description"];
                supplyInfo.SetActive(true);
                backgroundSupplyInfo.SetActive(false);
                quantity.text = (string)item["quantity"];
            }
            else
            {
                SetItemName(itemName, (string)item["item_name"], 14);
                notice.text = "使用すると失われます";
                description.text = (string)item["description"];
                supplyInfo.SetActive(true);
                backgroundSupplyInfo.SetActive(false);
                quantity.text = (string)item["quantity"];
            }
        }

        private IEnumerator SetBackground(JsonObject item)
        {
            // If the load yields null, the previous texture stays in place; the image object is
            // activated after the load either way.
            yield return  SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath((long)item["item_id"]), image =>
            {
                if (image != null)
                {
                    backgroundSupplyImage.texture = image;
                }
            }, BundleCacheLevel.MAX);
            backgroundSupplyImage.gameObject.SetActive(true);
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
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortInventorySupply", value);
            SingletonComponent<SaveDataService>.Instance.Save();
        }

        public void ReloadSupply()
        {
            StartCoroutine(_ReloadSupply());
        }

        private IEnumerator _ReloadSupply()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.ItemBox.GetSupplyItemsAll(true), response);
            // A primitive result is treated as a failure: an error is shown and the current icons
            // are kept.
            if (response.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "備品取得エラー");
                yield break;
            }
            // Rebuilds with a fixed category name literal and the stored maxCount; loadBoosterType
            // and onCloseWindow are reset to their defaults.
            Initialize(response.result.collection, "備品", maxCount);

            var useIcon = icons.Find(i => (int)i.Item["item_id"] == useItemId);
            // No icon with the stored id means the supply is gone, for example because its last
            // one was used. HideItemInfoField then shows the single selected item if there is one,
            // or hides the panel.
            if (useIcon == null)
            {
                HideItemInfoField(false);
            }
            else
            {
                // Otherwise the used item is shown again with its updated quantity.
                useIcon.SetSelectedState(false);
                SetItemInfo(useIcon.Item);
            }
        }
    }
}
