/*
 * Shows the booster-item inventory page, with the player's money and battle coin, a large detail
 * panel for the selected item, and a Use button. Start restores the saved sort and filter choice
 * and wires the Use button. SetSortFilter reorders the existing icons in the pager and saves the
 * choice again. Using an item either hands it back through m_onCloseWindow or opens a
 * UseBoosterView modal. That modal's callback, ReloadBooster, refetches the item list and
 * reselects the item that was used, found through useItemId.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Quavibex.Models;

namespace Quavibex
{
	public class BoosterBackground : InventoryBackground
	{
		[SerializeField]
		Text money;
		[SerializeField]
		Text battleCoin;
		[SerializeField]
		ItemIcon itemIconLarge;
		[SerializeField]
		Text itemName;
		[SerializeField]
		Text description;
		[SerializeField]
		Text quantity;
		[SerializeField]
		Button useButton;

		/// <summary>
		/// Item id of the icon last clicked Use on; _ReloadBooster reads it after refetching to
		/// find and reselect that item.
		/// </summary>
		int useItemId;

		new void Start()
		{
			// The saved value packs three choices into one int (order + condition*10 +
			// filter*1000), the same form SetSortFilter writes; e.g. 2031 gives order 1, condition
			// 3 (203 % 100) and filter 2, so order must stay below 10 and condition below 100.
			int saved = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortInventoryBooster");

			int order = saved % 10;
			int condition = saved / 10 % 100;
			int filter = saved / 1000;

			money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
			battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
			// SetSortFilter is passed for both callbacks, so any change of sort or filter re-lays
			// out the icons and saves the new packed value.
			sortFilterButton.SetupItem((SortItem.eConditionType)condition, (SortItem.eOrderType)order, (FilterItem.eFilterType)filter, SetSortFilter, SetSortFilter, SortFilterView.ItemShowConditionType.NotPrice, SortFilterView.ItemShowFilterType.Booster);

			HideItemInfoField(false);

			// Runs every frame: the button is enabled only while a selected icon exists,
			// GetSelectedIconNum is positive and that item's can_use field equals 1.
			useButton.UpdateAsObservable().Subscribe(_ =>
			{
				var selectedIcon = icons.Find(i => i.IsSelected == true);
				if (selectedIcon != null && 0 < GetSelectedIconNum())
				{
					if ((int)selectedIcon.Item["can_use"] == 1)
					{
						useButton.interactable = true;
					}
					else
					{
						useButton.interactable = false;
					}
				}
				else
				{
					useButton.interactable = false;
				}
			});

			useButton.OnClickAsObservable().Subscribe(_ =>
			{
				// The button is only interactable while an icon is selected, so a selected icon is
				// expected to exist here.
				var icon = icons.Find(i => i.IsSelected == true);
				useItemId = (int)icon.Item["item_id"];
				// With usable_type 3 and a nonzero m_loadBoosterType, the item is returned to the
				// caller's close callback instead of being used in place.
				if ((int)icon.Item["usable_type"] == 3 && m_loadBoosterType != 0)
				{//デイリーレアステを使用した場合
					if (m_onCloseWindow != null)
						m_onCloseWindow(icon.Item);
				}
				else
				{
					var context = new UseBoosterView.Context();
					context.icon = icon;
					// After the modal uses the item, ReloadBooster refreshes the list so
					// quantities shown match the server.
					context.callback = ReloadBooster;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
				}
			});
		}

		public override void RefreshBackground()
		{
			base.RefreshBackground();

			// UserServiceの値を反映する
			money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
			battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
		}

		public override void InitializeItemIcon(JsonObject item, ItemIconSmall icon)
		{
			// Hovering fills the detail panel, leaving hides it, and selection changes go through
			// SwitchItemInfoVisible.
			icon.Initialize(item, x => SetItemInfo(x), () => HideItemInfoField(false), (item_, icon_) => SwitchItemInfoVisible(item_, icon_));

			var button = icon.gameObject.GetComponent<Button>();
			button.OnClickAsObservable().Subscribe(_ =>
				{
					if (icon.IsSelected)
					{
						icon.SetSelectedState(false);
					}
					else
					{
						// auto releases other icons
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
			SetItemName(itemName, (string)item["item_name"], 14);
			description.text = (string)item["description"];
			quantity.text = (string)item["quantity"];
		}

		public override void SetSortFilter()
		{
			var itemBoxes = new List<Quavibex.Models.ItemBox>();
			//リストをコピー
			var itemsCopy = items;
			// Wraps each raw item in an ItemBox so the filter and sort helpers can work on typed
			// fields.
			itemsCopy.ForEach(dictionary =>
				{
					var item = new Quavibex.Models.ItemBox((JsonDictionary)dictionary);
					itemBoxes.Add(item);
				});

			var setItemBoxes = FilterItem.GetFilterItem(itemBoxes, sortFilterButton.ItemFilterType);
			setItemBoxes = SortItem.GetItemSortList(setItemBoxes, sortFilterButton.ItemConditionType, sortFilterButton.ItemOrderType);

			// Detaches every icon before the pager clears its children, so the icons themselves
			// survive and can be re-added in the new order.
			icons.ForEach(icon =>
				{
					scrollPager.RemoveChild(icon.gameObject);
				});

			// 全削除する
			scrollPager.AllChildDestroy();

			// For each sorted item in order, the icon with the same item_id is re-attached; icons
			// filtered out are left detached and not shown.
			for (int i = 0; i < setItemBoxes.Count; ++i)
			{
				for (int j = 0; j < icons.Count; j++)
				{
					if ((long)icons[j].Item["item_id"] == setItemBoxes[i].itemId)
					{
						scrollPager.SetChild(icons[j].gameObject);
						break;
					}
				}
			}

			// Pads the pager with empty slots for the visible count and returns to page one.
			SetNeedEmptyIcons(setItemBoxes.Count);
			scrollPager.SetForcePageOne();

			// Packs the choice in the layout Start decodes; e.g. order 1, condition 3, filter 2
			// store 2031.
			int value = (int)sortFilterButton.ItemOrderType + (int)sortFilterButton.ItemConditionType * 10 + ((int)sortFilterButton.ItemFilterType) * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortInventoryBooster", value);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		public void ReloadBooster()
		{
			StartCoroutine(_ReloadBooster());
		}

		IEnumerator _ReloadBooster()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			// m_loadBoosterType picks the list to fetch: 0 is the plain booster list, with
			// maxCount and no close callback; 1 and 2 are generation-specific lists that keep the
			// type and callback. Any other value fetches nothing.
			switch (m_loadBoosterType)
			{
				case 0:
					yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetBoosterItemsAll(true), response);
					if (response.result == null)
					{
						SingletonComponent<ErrorService>.Instance.ShowError(-1, "産魂取得エラー");
						yield break;
					}
					Initialize(response.result.collection, "産魂", maxCount, 0, null);
					break;
				case 1:
					yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetGachaGeneration_1ItemsAll(true), response);
					if (response.result == null)
					{
						SingletonComponent<ErrorService>.Instance.ShowError(-1, "神代鶺鴒台用のアイテム取得エラー");
						yield break;
					}
					Initialize(response.result.collection, "産魂", SingletonComponent<UserService>.Instance.status.maxBoosterCount, m_loadBoosterType, m_onCloseWindow);
					break;
				case 2:
					yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetGachaGeneration_2ItemsAll(true), response);
					if (response.result == null)
					{
						SingletonComponent<ErrorService>.Instance.ShowError(-1, "桜代鶺鴒台用のアイテム取得エラー");
						yield break;
					}
					Initialize(response.result.collection, "産魂", SingletonComponent<UserService>.Instance.status.maxBoosterCount, m_loadBoosterType, m_onCloseWindow);
					break;
				default:
					break;
			}

			// Initialize rebuilds the icons, so the used item is looked up again by id; if it no
			// longer exists, for example when its last unit was used, the detail panel is hidden.
			var useIcon = icons.Find(i =>
				{
					return (int)i.Item["item_id"] == useItemId;
				});

			if (useIcon == null)
			{
				HideItemInfoField(false);
			}
			else
			{
				useIcon.SetSelectedState(false);
				SetItemInfo(useIcon.Item);
			}
		}
	}
}
