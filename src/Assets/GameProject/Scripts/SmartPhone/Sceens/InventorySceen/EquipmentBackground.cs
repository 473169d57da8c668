/*
 * Shows the equipment inventory page for one part, with a detail panel for stats, attributes and
 * rune slots, and supports selecting many items for sale. Start restores the saved sort and filter
 * choice and wires the Sale and Select All buttons. SetSortFilter rebuilds sortedIcons, the
 * visible ordered icon list that selection counting, the sale modal and SelectAll all read.
 * m_selectedIcons keeps the order of selection so the panel can fall back to the last
 * still-selected item. After a sale, ReloadEquipment refetches the part's equipment and
 * reinitializes the page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Quavibex.Models;

namespace Quavibex
{
	public class EquipmentBackground : InventoryBackground
	{
		[SerializeField]
		Text money;
		[SerializeField]
		Text battleCoin;

		[SerializeField]
		Button saleButton;

		[SerializeField]
		Text itemName;
		[SerializeField]
		JobBasisCharIcon heisyuIcon;
		[SerializeField]
		Text hp;
		[SerializeField]
		Text attack;
		[SerializeField]
		Text defense;
		[SerializeField]
		Text mattack;
		[SerializeField]
		Text mdefense;
		[SerializeField]
		Text evasion;
		[SerializeField]
		Text critical;
		[SerializeField]
		Image attackAttributeImage;
		[SerializeField]
		Text attackAttribute;
		[SerializeField]
		Text defenseFire;
		[SerializeField]
		Text defenseWater;
		[SerializeField]
		Text defenseWind;
		[SerializeField]
		Text defenseThunder;
		[SerializeField]
		Text defenseEarth;
		[SerializeField]
		Text defenseHoly;
		[SerializeField]
		Text defenseDark;
		[SerializeField]
		Text description;
		[SerializeField]
		Text price;
		[SerializeField]
		ItemIcon itemIconLarge;
		[SerializeField]
		Image runeBase1;
		[SerializeField]
		Image runeBase2;
		[SerializeField]
		Image runeBase3;
		[SerializeField]
		Image rune1;
		[SerializeField]
		Image rune2;
		[SerializeField]
		Image rune3;
		[SerializeField]
		Sprite emptyRuneSprite;
		[SerializeField]
		Button selectAllButton;

		/// <summary>
		/// Icons in the order they were selected; the last entry is the one whose details the panel
		/// shows.
		/// </summary>
		private List<ItemIconSmall> m_selectedIcons = new List<ItemIconSmall>();
		/// <summary>
		/// Icons currently attached to the pager in sorted order; rebuilt by SetSortFilter and used
		/// for counts, selection and the current page in SelectAll.
		/// </summary>
		private List<ItemIconSmall> sortedIcons = new List<ItemIconSmall>();

		new void Start()
		{
			// Same packed layout as SetSortFilter writes: order + condition*10 + filter*1000; e.g.
			// 1205 decodes to order 5, condition 20, filter 1.
			int i = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortInventoryEquipment");

			int order = i % 10;
			int condition = i / 10 % 100;
			int filter = i / 1000;

			sortFilterButton.SetupEquipment((SortEquipments.eConditionType)condition, (SortEquipments.eOrderType)order, (FilterEquipment.eFilterType)filter, SetSortFilter, SetSortFilter, SortFilterView.EquipmentShowConditionType.All, SortFilterView.EquipmentShowFilterType.All);
			money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
			battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);

			HideItemInfoField(false);

			// Every frame, Sale is enabled only with at least one selection, and the Select All
			// label shows the selected count over the visible count.
			saleButton.UpdateAsObservable().Subscribe(_ =>
				{
					saleButton.interactable = 0 < GetSelectedIconNum() ? true : false;
					selectAllButton.GetComponentInChildren<Text>().text = string.Format("まとめて選択    {0}/{1}", GetSelectedIconNum(), sortedIcons.Count);
				});

			saleButton.OnClickAsObservable().Subscribe(_ =>
				{
					var context = new SaleEquipmentsView.Context();
					// Only selected icons among the visible, sorted ones are sent to the sale
					// modal, whose callback reloads the list.
					context.icons = sortedIcons.FindAll(icon => icon.IsSelected == true);
					context.callback = ReloadEquipment;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
				});

			selectAllButton.OnClickAsObservable().Subscribe(_ =>
				{
					SelectAll();
				});
		}

		/// <summary>
		/// 選択されている数を取得する
		/// </summary>
		/// <returns>The selected item number.</returns>
		int GetSelectedIconNum()
		{
			// Counts only icons in sortedIcons, so icons hidden by the filter never count as
			// selected.
			return sortedIcons.FindAll(i => i.IsSelected == true).Count;
		}

		public override void RefreshBackground()
		{
			base.RefreshBackground();

			// Selections are not kept across a refresh, so Sale starts disabled until something is
			// chosen.
			saleButton.interactable = false;

			// UserServiceの値を反映する
			money.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.money);
			battleCoin.text = GetResourceText(SingletonComponent<UserService>.Instance.resource.battleCoin);
		}

		public override void InitializeItemIcon(JsonObject item, ItemIconSmall icon)
		{
			// Pointer exit goes through OnPointerExit, and selection changes through
			// SwitchItemInfoVisible.
			icon.Initialize(item, x => SetItemInfo(x), () => OnPointerExit(), (item_, icon_) => SwitchItemInfoVisible(item_, icon_));

			var button = icon.gameObject.GetComponent<Button>();
			button.OnClickAsObservable().Subscribe(_ =>
				{
					icon.SetSelectedState(false);
				});
		}

		public override void SetItemInfo(JsonObject item)
		{
			ShowItemInfoField();

			SetItemName(itemName, (string)item["equipment_name"], 14);
			description.text = (string)item["description"];
			price.text = (string)item["price"];

			// The icon texture name is job_id minus 101; e.g. job_id 103 gives "2".
			heisyuIcon.ChangeTexture((((int)item["job_id"]) - 101).ToString());
			// The job icon is hidden only when the item has a part_type field equal to 2.
			heisyuIcon.gameObject.SetActive(!(item.dictionary.ContainsKey("part_type") && (int)item["part_type"] == 2));

			SetStatus(item);
			SetAttribute(item);
			SetRunes(item);

			itemIconLarge.Initialize(item);
		}

		public override void SetSortFilter()
		{
			// コピーする.
			List<Quavibex.Models.Equipments> setEquipment = new List<Equipments>();
			items.ForEach(item =>
				{
					setEquipment.Add(new Equipments((JsonDictionary) item));
				});

			var sortEquipments = FilterEquipment.GetFilterList(setEquipment, sortFilterButton.EquipmentFilterType);
			sortEquipments = SortEquipments.GetEquipmentSortList(sortEquipments, sortFilterButton.EquipmentConditionType, sortFilterButton.EquipmentOrderType);

			// Selections are released while the icons are detached, so a new sort or filter always
			// starts with nothing selected.
			icons.ForEach(icon =>
				{
					scrollPager.RemoveChild(icon.gameObject);
					icon.ReleaseSelectedState();
				});

			// 全削除する
			scrollPager.AllChildDestroy();
			sortedIcons.Clear();

			// Icons are matched to sorted entries by equipment_seq_id; the cast is to long because
			// the dictionary stores numbers as long.
			for (int i = 0; i < sortEquipments.Count; ++i)
			{
				for (int j = 0; j < icons.Count; j++)
				{
					// itemのdictionaryのvalueはlong型になっている.
					if ((long)icons[j].Item["equipment_seq_id"] == sortEquipments[i].equipmentSeqId)
					{
						scrollPager.SetChild(icons[j].gameObject);
						sortedIcons.Add(icons[j]);
						break;
					}
				}
			}

			SetNeedEmptyIcons(sortEquipments.Count);
			scrollPager.SetForcePageOne();

			// Saves the packed choice so Start can restore it the next time the page opens.
			int value = (int)sortFilterButton.EquipmentOrderType + (int)sortFilterButton.EquipmentConditionType * 10 + ((int)sortFilterButton.EquipmentFilterType) * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortInventoryEquipment", value);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		void SetStatus(JsonObject item)
		{
			// A zero or negative stat shows "--"; evasion and critical get a percent sign.
			hp.text = (0 < (int)item["hp"]) ? (string)item["hp"] : "--";
			attack.text = (0 < (int)item["attack"]) ? (string)item["attack"] : "--";
			defense.text = (0 < (int)item["defense"]) ? (string)item["defense"] : "--";
			mattack.text = (0 < (int)item["mattack"]) ? (string)item["mattack"] : "--";
			mdefense.text = (0 < (int)item["mdefense"]) ? (string)item["mdefense"] : "--";
			evasion.text = (0 < (int)item["evasion"]) ? (string)item["evasion"] + "%" : "--";
			critical.text = (0 < (int)item["critical"]) ? (string)item["critical"] + "%" : "--";
		}
		void SetAttribute(JsonObject item)
		{
			// Picks the first element with a positive attack value in the order fire, water, wind,
			// thunder, earth, holy, dark; with none, "fire" is used, and its zero value then shows
			// as "--".
			var attackAttribute = 0 < (int)item["attack_fire"] ? "fire" :
				0 < (int)item["attack_water"] ? "water" :
				0 < (int)item["attack_wind"] ? "wind" :
				0 < (int)item["attack_thunder"] ? "thunder" :
				0 < (int)item["attack_earth"] ? "earth" :
				0 < (int)item["attack_holy"] ? "holy" :
				0 < (int)item["attack_dark"] ? "dark" : "fire";
			this.attackAttribute.text = 0 < (int)item["attack_" + attackAttribute] ? (string)item["attack_" + attackAttribute] : "--";
			attackAttributeImage.GetComponent<AttributeIcon>().ChangeTexture(attackAttribute);
			defenseFire.text = 0 < (int)item["defense_fire"] ? (string)item["defense_fire"] : "--";
			defenseWater.text = 0 < (int)item["defense_water"] ? (string)item["defense_water"] : "--";
			defenseWind.text = 0 < (int)item["defense_wind"] ? (string)item["defense_wind"] : "--";
			defenseThunder.text = 0 < (int)item["defense_thunder"] ? (string)item["defense_thunder"] : "--";
			defenseEarth.text = 0 < (int)item["defense_earth"] ? (string)item["defense_earth"] : "--";
			defenseHoly.text = 0 < (int)item["defense_holy"] ? (string)item["defense_holy"] : "--";
			defenseDark.text = 0 < (int)item["defense_dark"] ? (string)item["defense_dark"] : "--";
		}
		void SetRunes(JsonObject item)
		{
			runeBase1.sprite = emptyRuneSprite;
			runeBase2.sprite = emptyRuneSprite;
			runeBase3.sprite = emptyRuneSprite;
			runeBase1.transform.localScale = Vector3.one;
			runeBase2.transform.localScale = Vector3.one;
			runeBase3.transform.localScale = Vector3.one;
			// slot_count sets how many empty rune bases show; e.g. 2 shows the first two, and 0
			// hides all three.
			runeBase1.enabled = (0 < (int)item["slot_count"]);
			runeBase2.enabled = (1 < (int)item["slot_count"]);
			runeBase3.enabled = (2 < (int)item["slot_count"]);
			rune1.enabled = false;
			rune2.enabled = false;
			rune3.enabled = false;

			// Bases are reset and rune icons hidden before this return, so an item without runes
			// never shows the previous item's runes.
			if (!item.dictionary.ContainsKey("runes")) return;

			var runes = item["runes"].collection;
			var loader = SingletonComponent<AssetBundleService>.Instance;
			// Fills rune icons in list order, up to three; runes past the third are not shown.
			if (1 <= runes.Count)
			{
				rune1.sprite = loader.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath((long)runes[0]["icon_id"]), BundleCacheLevel.MIN, false);
				rune1.transform.localScale = Vector3.one;
				rune1.enabled = true;
			}
			if (2 <= runes.Count)
			{
				rune2.sprite = loader.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath((long)runes[1]["icon_id"]), BundleCacheLevel.MIN, false);
				rune2.transform.localScale = Vector3.one;
				rune2.enabled = true;
			}
			if (3 <= runes.Count)
			{
				rune3.sprite = loader.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath((long)runes[2]["icon_id"]), BundleCacheLevel.MIN, false);
				rune3.transform.localScale = Vector3.one;
				rune3.enabled = true;
			}
		}

		public void ReloadEquipment()
		{
			StartCoroutine(_ReloadEquipment());
		}

		IEnumerator _ReloadEquipment()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Quavibex.Commands.EquipmentBox.GetEquipmentsAtPart(EquipmentTab.selectedPart, true, true), response);
			// A primitive result means the equipment list was not returned, so the error is shown
			// and the page is left as it was.
			if (response.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "所持装備取得エラー");
				yield break;
			}

			// Refetches the same part through EquipmentTab.selectedPart, then hides the detail
			// panel, because the sold items' icons no longer exist.
			Initialize(response.result.collection, categoryName, maxCount, 0, null);

			money.text = SingletonComponent<UserService>.Instance.resource.money.ToString();
			battleCoin.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();

			HideItemInfoField(false);
		}

		public override void SwitchItemInfoVisible(JsonObject item, ItemIconSmall icon)
		{
			if (icon.IsSelected)
			{
				// Newly selected icons go to the end, making them the one shown in the panel.
				m_selectedIcons.Add(icon);
				SetItemInfo(item);
			}
			else
			{
				// When deselecting, the panel falls back to the most recent icon still selected,
				// or hides if none remain.
				m_selectedIcons.Remove(icon);
				if (m_selectedIcons.Count > 0)
				{
					var lastIcon = m_selectedIcons.Last();
					SetItemInfo(lastIcon.Item);
				}
				else
				{
					HideItemInfoField(false);
				}
			}
		}


		private void SelectAll()
		{
			// On the SP layout the toggle covers every visible icon; otherwise only the current
			// page of 16.
			if (ConfigService.Instance.General.IsSP())
			{
				// If every visible icon is already selected or currently equipped, the press
				// releases all of them; otherwise it selects the unselected ones.
				if (sortedIcons.Find(i => i.IsSelected == false && i.EquipNow == false) == null)
				{
					for (int i = 0; i < sortedIcons.Count; i++)
					{
						if (sortedIcons.Count <= i) break;
						sortedIcons[i].ReleaseSelectedState();
					}

				}
				else
				{
					for (int i = 0; i < sortedIcons.Count; i++)
					{
						if (sortedIcons.Count <= i) break;
						if (sortedIcons[i].IsSelected == false)
						{
							sortedIcons[i].SetSelectedState(true);
						}
					}

				}
			}
			else
			{
				int pageNum = scrollPager.GetPageNum();
				var isReleaseAll = true;
				// Page N covers indices (N-1)*16 through N*16-1; e.g. page 2 is 16 to 31, and the
				// break stops at the end of a partial last page.
				for (int i = (pageNum - 1) * 16; i < (pageNum) * 16; i++)
				{
					if (sortedIcons.Count <= i) break;
					// Any icon on the page that is neither selected nor equipped turns the press
					// into select instead of release.
					isReleaseAll = sortedIcons[i].IsSelected == false && sortedIcons[i].EquipNow == false ? false : isReleaseAll;
				}

				if (isReleaseAll)
				{
					for (int i = (pageNum - 1) * 16; i < pageNum * 16; i++)
					{
						if (sortedIcons.Count <= i) break;
						sortedIcons[i].ReleaseSelectedState();
					}
				}
				else
				{
					for (int i = (pageNum - 1) * 16; i < pageNum * 16; i++)
					{
						if (sortedIcons.Count <= i) break;
						if (sortedIcons[i].IsSelected == false)
						{
							sortedIcons[i].SetSelectedState(true);
						}
					}
				}
			}
		}
	}
}
