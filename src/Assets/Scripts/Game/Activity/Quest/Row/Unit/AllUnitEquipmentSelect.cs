/*
 * Shows a paged grid of equipment icons for one equipment slot of a card, and lets the player
 * switch slots, sort and filter the list, and see a tooltip on hover. Awake restores the saved
 * sort and filter code and subscribes the four slot buttons. Setup must then be given the
 * equipment list, the card and the slot: CreateIcon builds the icons, and SetSort orders them into
 * the pager, pads the grid with empty icons and saves the sort code. Clicks, hovers, removals and
 * slot changes are only reported outward through the callbacks set by the SetEvent methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;


namespace Quavibex
{
	public class AllUnitEquipmentSelect : MonoBehaviour
	{
		[SerializeField]
		Button weaponButton;

		[SerializeField]
		Button armorButton;

		[SerializeField]
		Button accessory1Button;

		[SerializeField]
		Button accessory2Button;

		[SerializeField]
		GameObject iconPrefab;

		[SerializeField]
		GameObject emptyIconPrefab;

		[SerializeField]
		ScrollPager scrollPager;

		[SerializeField]
		SortFilterButton sortFilterButton;

		[SerializeField]
		AllUnitEquipmentsAllTooltip tooltipEquipmentsAll1;

		[SerializeField]
		AllUnitEquipmentsAllTooltip tooltipEquipmentsAll2;

		[SerializeField]
		AllUnitEquipmentsNameTooltip tooltipEquipmentsName;

		[SerializeField]
		AllUnitEquipmentsActiveTooltip tooltipEquipmentsBattle;

		[SerializeField]
		AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport1;

		[SerializeField]
		AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport2;

		/// <summary>
		/// Source list given to Setup; SetSort filters and sorts it each time and never changes it.
		/// </summary>
		List<Equipments> m_equipmentsList;
        Card m_cardInfo;
		/// <summary>
		/// One icon per entry of m_equipmentsList; SetSort re-adds these same icon objects to the
		/// pager instead of creating new ones.
		/// </summary>
		List<AllUnitEquipmentsListIcon> m_iconList;
		AllUnitComponet.eEquimentsPartSlot m_selectPart;
		/// <summary>
		/// Equipment that CreateIcon found equipped on this card; null if none matched; passed to
		/// the remove callback.
		/// </summary>
		Equipments m_nowEquipments;

		/// <summary>
		/// Icon recorded by the latest OnMouseOverCard so OnMouseOutCard knows which frame to
		/// clear.
		/// </summary>
		AllUnitEquipmentsListIcon m_mouseOverIcon;
		/// <summary>
		/// Icon with the select frame; clicking it again is ignored by OnClickCard.
		/// </summary>
		AllUnitEquipmentsListIcon m_clickIcon;
		event Action<AllUnitComponet.eEquimentsPartSlot> m_eventPartChange;
		event Action<Equipments> m_eventIconClick;
		event Action<Equipments> m_eventMouseOver;
		event Action m_eventMouseOut;
		event Action<Equipments> m_eventRemoveButtonClick;
		
		/// <summary>
		/// Setup disables the button whose index equals the selected slot's integer value, so this
		/// order must match that enumeration.
		/// </summary>
		Button[] buttonList;

		static class Constants
		{
			/// <summary>
			/// A page holds 4 x 4 = 16 icons; CreateIcon wraps its per-page index at 16 and the
			/// tooltip derives column and row from that index.
			/// </summary>
			public const int PageWidthMaxIconCount = 4;
			public const int PageHeightMaxIconCount = 4;

			/// <summary>
			/// Tooltip origin and per-icon step in local units: column x gives X = -106 + 79x, and
			/// off SP row y gives Y = 91 - 84y, so column 2, row 1 lands at (52, 7).
			/// </summary>
			public const float DefoToolThipX = -106.0f;
			public const float DefoToolThipY = 91.0f;
			public const float IconSizeX = 79.0f;
			public const float IconSizeY = 84.0f;
		}

		void Awake()
		{
			Initialized();
			buttonList = new Button[]{weaponButton, armorButton, accessory1Button, accessory2Button};
		}

		void Initialized()
		{

			//### Data Retrieve
			int sortFilterInt = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardAllUnitEquipment");
			// The saved int packs three fields in decimal: the ones digit is the order, the tens
			// and hundreds are the condition, and thousands and up are the filter, so 3051 gives
			// order 1, condition 5, filter 3.
			int num = sortFilterInt % 10;
			int conditionInt = (sortFilterInt / 10) % 100;
			int filterInt = (sortFilterInt / 1000);

			m_iconList = new List<AllUnitEquipmentsListIcon>();

			// Each button maps its click to its own slot constant before calling PartButtonClick.
			weaponButton.OnClickAsObservable().Select(_ => AllUnitComponet.eEquimentsPartSlot.TypeWeapon).Subscribe(x => PartButtonClick(x));
			armorButton.OnClickAsObservable().Select(_ => AllUnitComponet.eEquimentsPartSlot.TypeArmor).Subscribe(x => PartButtonClick(x));
			accessory1Button.OnClickAsObservable().Select(_ => AllUnitComponet.eEquimentsPartSlot.TypeAccesorry1).Subscribe(x => PartButtonClick(x));
			accessory2Button.OnClickAsObservable().Select(_ => AllUnitComponet.eEquimentsPartSlot.TypeAccesorry2).Subscribe(x => PartButtonClick(x));

			// SetSort is passed as both callbacks, so any sort or filter change rebuilds the grid
			// and saves the new code.
			sortFilterButton.SetupEquipment(
				(SortEquipments.eConditionType)conditionInt,
				(SortEquipments.eOrderType)num,
				(FilterEquipment.eFilterType)filterInt,
				SetSort,
				SetSort,
                SortFilterView.EquipmentShowConditionType.All,
                SortFilterView.EquipmentShowFilterType.NotJob
			);

			// Hides the 3D display while the sort/filter panel is open; SetSort turns it back on.
			sortFilterButton.OnOpenSortFilter = () => { SingletonComponent<ViewService>.Instance.GetView<AllUnitEquipmentView>().Set3DDisp(false); };

			// TypeNone lets PartButtonClick report any slot until Setup picks one.
			m_selectPart = AllUnitComponet.eEquimentsPartSlot.TypeNone;
		}

		public void Setup(List<Equipments> equipmentsList, Card card, AllUnitComponet.eEquimentsPartSlot part)
		{
			m_equipmentsList = equipmentsList;
			m_cardInfo = card;

			// Resets the pager to its first page.
			scrollPager.SetForcePageOne();

			m_selectPart = part;
			CreateIcon(m_selectPart);
			for (int i = 0; i < buttonList.Length; i++)
			{
				if(i == (int)m_selectPart)
				{
					buttonList[i].interactable = false;
				}
				else
				{
					buttonList[i].interactable = true;
				}
			}
		}

		/// <summary>
		/// Destroys all pager children and makes one icon per equipment in the list's own order,
		/// sets its frames and callbacks, then hands off to SetSort, which reassigns the indices
		/// set here.
		/// </summary>
		void CreateIcon(AllUnitComponet.eEquimentsPartSlot part)
		{
			scrollPager.AllChildDestroy();
			m_iconList = new List<AllUnitEquipmentsListIcon>();

			m_nowEquipments = null;
			int indexNum = 0;
			foreach (var item in m_equipmentsList)
			{
				if (Constants.PageWidthMaxIconCount * Constants.PageHeightMaxIconCount <= indexNum)
				{
					indexNum = 0;
				}

				var obj = GameObject.Instantiate(iconPrefab) as GameObject;
				scrollPager.SetChild(obj);
				var iconData = obj.GetComponent<AllUnitEquipmentsListIcon>();

				iconData.Setup(item);

				// For part type 2 items, flags an item whose equipmentType the card already has in
				// slot 2 while Accessory2 is being edited, or in slot 3 while Accessory1 is.
				if (item.partType == 2 && m_cardInfo.equipmentList != null)
				{
					foreach (Equipments setEquipment in m_cardInfo.equipmentList)
					{
						if (setEquipment.partSlot == 2)
						{
							if ((part == AllUnitComponet.eEquimentsPartSlot.TypeAccesorry2) && (setEquipment.equipmentType == item.equipmentType))
							{
								iconData.SetActiveNoSelectFrame();
							}
						}
						else
						{
							if (setEquipment.partSlot == 3 && part == AllUnitComponet.eEquimentsPartSlot.TypeAccesorry1 && setEquipment.equipmentType == item.equipmentType)
							{
								iconData.SetActiveNoSelectFrame();
							}
						}
					}
				}

				// cardSeqId 0 means no card holds the item; this card's items get the self frame
				// and others the other frame; if several match this card, the last one becomes
				// m_nowEquipments.
				if (item.cardSeqId != 0)
				{
					if (item.cardSeqId == m_cardInfo.cardSeqId)
					{
						iconData.SetActiveSelfFrame(true);
						m_nowEquipments = item;
					}
					else
					{
						iconData.SetActiveOtherFrame(true);
					}
				}
				iconData.SetEventClick(OnClickCard);
				iconData.SetEventMouseOver(OnMouseOverCard);
				iconData.SetEventMouseOut(OnMouseOutCard);
				// Index within the page, read later by OnEquipIconMouseEvent to place the tooltip.
				iconData.SetupIndex(indexNum);
				iconData.SetEventTooltipMouseOver(OnEquipIconMouseEvent);
				iconData.SetEventTooltipMouseOut(OffEquipIconMouseEvent);

				m_iconList.Add(iconData);

				indexNum++;
			}

			SetSort();
		}

		/// <summary>
		/// constraintCount serves as both icons per line and lines per page; lineNum is the 1-based
		/// line the next icon would fall on. With 4 and 6 items, lineNum is 2, so
		/// AddEmptyIconForPage adds 2*4 + (4-2) = 10 blanks to fill 16.
		/// </summary>
		void SetNeedEmptyIcons(int equipmentsCount)
		{
            var constraintCount = scrollPager.Content.constraintCount;
			int lineNum = (equipmentsCount / constraintCount) + 1;
            if (lineNum <= constraintCount)
			{
				AddEmptyIconForPage(equipmentsCount, lineNum);
			}
			else
			{
				if (ConfigService.Instance.General.IsSP())
				{
					AddEmptyIconForLine(equipmentsCount);
				}
				else
				{
					// Off SP, drops the lines on earlier pages; with 20 items lineNum is 6, and if
					// GetMaxPageNum is 2 it becomes 2, so 12 blanks fill the second page.
					lineNum -= (scrollPager.GetMaxPageNum() - 1) * constraintCount;
					AddEmptyIconForPage(equipmentsCount, lineNum);
				}
			}
		}

		void AddEmptyIconForLine(int currentItemNum)
		{
            var constraintCount = scrollPager.Content.constraintCount;
			// Only pads the last line: 6 items with 4 per line gives mod 2 and 2 blanks; an exact
			// multiple adds none.
			int mod = currentItemNum % constraintCount;
			if (mod == 0)
			{
				return;
			}
			int flow = constraintCount - mod;
			for (int i = 0; i < flow; i++)
			{
				CreateEmptyIcon();
			}
		}

		void AddEmptyIconForPage(int currentItemNum, int lineNum)
		{
            var constraintCount = scrollPager.Content.constraintCount;
			int flowPageNum = constraintCount - lineNum;
			int flowNum = flowPageNum * constraintCount;
			// When currentItemNum is a multiple of constraintCount this adds a full line, which
			// matches the +1 in lineNum; 0 items gives 12 + 4 = 16 blanks.
			flowNum += constraintCount - (currentItemNum % constraintCount);
			for (int i = 0; i < flowNum; i++)
			{
				CreateEmptyIcon();
			}
		}

		void CreateEmptyIcon()
		{
			var obj = GameObject.Instantiate(emptyIconPrefab) as GameObject;
			scrollPager.SetChild(obj);
			obj.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Filters and sorts the source list, takes every icon off the pager, clears it, then
		/// re-adds only the icons whose equipment survived, in sorted order with fresh indices. It
		/// then pads the grid, returns to page one and saves the packed sort code.
		/// </summary>
		void SetSort()
		{

			//ビューの切り替えタイミングがあるのでここに記述することをゆるしてくだされえもんす

			SingletonComponent<ViewService>.Instance.GetView<AllUnitEquipmentView>().Set3DDisp(true);

			//全リストを取り出す
			var filteredList = FilterEquipment.GetFilterList(m_equipmentsList, sortFilterButton.EquipmentFilterType);
			var sortedList = SortEquipments.GetEquipmentSortList(filteredList, sortFilterButton.EquipmentConditionType, sortFilterButton.EquipmentOrderType);

			// Each icon goes through RemoveChild before AllChildDestroy; the loop below re-adds
			// these same icon objects with SetChild.
			m_iconList.ForEach((icon) => { scrollPager.RemoveChild(icon.gameObject); });
			scrollPager.AllChildDestroy();

			int indexNum = 0;

			for (int s_item = 0; s_item < sortedList.Count; s_item++)
			{
				for (int c_item = 0; c_item < m_iconList.Count; c_item++)
				{
					// Matches by equipmentSeqId and takes only the first icon found.
					if (m_iconList[c_item].GetEquipmentsInfo().equipmentSeqId == sortedList[s_item].equipmentSeqId)
					{
						m_iconList[c_item].SetupIndex(indexNum);
						scrollPager.SetChild(m_iconList[c_item].gameObject);

						indexNum++;
						break;
					}
				}
			}

			SetNeedEmptyIcons(sortedList.Count);

			scrollPager.SetForcePageOne();

			//### Data Save
			int conditionInt = (int)sortFilterButton.EquipmentOrderType;
			int orderInt = (int)sortFilterButton.EquipmentConditionType;
			int filterInt = (int)sortFilterButton.EquipmentFilterType;
			int saveInt = conditionInt + (orderInt * 10) + (filterInt * 1000);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardAllUnitEquipment", saveInt);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		/// <summary>
		/// Assignment replaces any earlier handler instead of adding one; the other setters below
		/// work the same way.
		/// </summary>
		public void SetEventPartChenge(Action<AllUnitComponet.eEquimentsPartSlot> eventChange)
		{
			m_eventPartChange = eventChange;
		}

		public void SetEventRemoveButtonClick(Action<Equipments> eventClick)
		{
			m_eventRemoveButtonClick = eventClick;
		}

		public void SetEventIconClick(Action<Equipments> eventClick)
		{
			m_eventIconClick = eventClick;
		}

		public void SetEventIconMouseOver(Action<Equipments> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}

		public void SetEventIconMouseOut(Action eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}

		/// <summary>
		/// A click on the already selected equipment returns early; otherwise the old frame is
		/// cleared and the first icon with the same equipmentSeqId gets the frame and is reported.
		/// </summary>
		void OnClickCard(Equipments equipmentsInfo)
		{
			if (m_clickIcon != null)
			{
				if (m_clickIcon.GetEquipmentsInfo().equipmentSeqId == equipmentsInfo.equipmentSeqId)
				{
					return;
				}
				m_clickIcon.SetActiveSelectFrame(false);
			}

			foreach (var icon in m_iconList)
			{
				if (icon.GetEquipmentsInfo().equipmentSeqId == equipmentsInfo.equipmentSeqId)
				{
					m_clickIcon = icon;
					m_clickIcon.SetActiveSelectFrame(true);

					m_eventIconClick(equipmentsInfo);

					break;
				}
			}
		}

		/// <summary>
		/// Marks the hovered icon, then forwards the equipment to the optional mouse-over callback.
		/// </summary>
		void OnMouseOverCard(Equipments equipmentsInfo)
		{
			foreach (var icon in m_iconList)
			{
				if (icon.GetEquipmentsInfo().equipmentSeqId == equipmentsInfo.equipmentSeqId)
				{
					m_mouseOverIcon = icon;
					m_mouseOverIcon.SetActiveMouseOverFrame(true);
					break;
				}
			}

			if (m_eventMouseOver != null)
			{
				m_eventMouseOver(equipmentsInfo);
			}
		}

		/// <summary>
		/// Clears the frame on the icon recorded by the latest mouse-over.
		/// </summary>
		void OnMouseOutCard()
		{
			m_mouseOverIcon.SetActiveMouseOverFrame(false);

			if (m_eventMouseOut != null)
			{
				m_eventMouseOut();
			}
		}

		/// <summary>
		/// Picks one of six tooltips by whether the item has an attack attribute and by its defence
		/// attribute count: 0, 1 to 3, or more than 3. Column is index % 4 and row is (index / 4) %
		/// 4, so index 13 gives column 1, row 3.
		/// </summary>
		void OnEquipIconMouseEvent(AllUnitEquipmentsListIcon icon)
		{
			var attackAttribute = AllUnitComponet.GetEquipmentsAttackAttribute(icon.GetEquipmentsInfo());
			var defenceAttribute = AllUnitComponet.GetEquipmentsDefenceAttribute(icon.GetEquipmentsInfo());

			int x = icon.GetIndex() % Constants.PageWidthMaxIconCount;
			int y = (icon.GetIndex() / Constants.PageHeightMaxIconCount) % Constants.PageHeightMaxIconCount;

			if (attackAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
			{
				if (0 < defenceAttribute.Count)	//4段ツールチップ
				{
					if (defenceAttribute.Count <= 3)
					{
						tooltipEquipmentsAll1.Setup(icon.GetEquipmentsInfo());
						SetTooltip(tooltipEquipmentsAll1.gameObject, x, y, icon);
					}
					else
					{
						tooltipEquipmentsAll2.Setup(icon.GetEquipmentsInfo());
						SetTooltip(tooltipEquipmentsAll2.gameObject, x, y, icon);
					}
				}
				else                            //2段のツールチップ
				{
					tooltipEquipmentsBattle.Setup(icon.GetEquipmentsInfo());
					SetTooltip(tooltipEquipmentsBattle.gameObject, x, y, icon);
				}
			}
			else
			{
				if (0 < defenceAttribute.Count)	//3段ツールチップ
				{
					if (defenceAttribute.Count <= 3)
					{
						tooltipEquipmentsSupport1.Setup(icon.GetEquipmentsInfo());
						SetTooltip(tooltipEquipmentsSupport1.gameObject, x, y, icon);
					}
					else
					{
						tooltipEquipmentsSupport2.Setup(icon.GetEquipmentsInfo());
						SetTooltip(tooltipEquipmentsSupport2.gameObject, x, y, icon);
					}
				}
				else                            //名前のみ
				{
					tooltipEquipmentsName.Setup(icon.GetEquipmentsInfo());
					SetTooltip(tooltipEquipmentsName.gameObject, x, y, icon);
				}
			}
		}

		/// <summary>
		/// On SP the Y comes from the icon's transform.position; otherwise it is computed from the
		/// row.
		/// </summary>
		void SetTooltip(GameObject tooltip, int x, int y, AllUnitEquipmentsListIcon icon)
		{
			float posY;
			if (ConfigService.Instance.General.IsSP())
			{
				posY = icon.gameObject.transform.position.y;
			}
			else
			{
				posY = Constants.DefoToolThipY - (y * Constants.IconSizeY);
			}
			tooltip.SetActive(true);
			tooltip.transform.localPosition = new Vector3(Constants.DefoToolThipX + (x * Constants.IconSizeX), posY, 0.0f);
		}

		/// <summary>
		/// Hides all six tooltips, whichever one was shown.
		/// </summary>
		void OffEquipIconMouseEvent()
		{
			tooltipEquipmentsAll1.gameObject.SetActive(false);
			tooltipEquipmentsAll2.gameObject.SetActive(false);
			tooltipEquipmentsName.gameObject.SetActive(false);
			tooltipEquipmentsBattle.gameObject.SetActive(false);
			tooltipEquipmentsSupport1.gameObject.SetActive(false);
			tooltipEquipmentsSupport2.gameObject.SetActive(false);
		}

		void OnClickFavoriteButton()
		{
		}

		/// <summary>
		/// Passes m_nowEquipments, which is null when CreateIcon found no item equipped on this
		/// card.
		/// </summary>
		void OnClickRemoveButton()
		{
			if (m_eventRemoveButtonClick != null)
			{
				m_eventRemoveButtonClick(m_nowEquipments);
			}
		}

		/// <summary>
		/// Clicking the current slot does nothing; otherwise the slot is only reported, and
		/// m_selectPart changes only when Setup is called again.
		/// </summary>
		void PartButtonClick(AllUnitComponet.eEquimentsPartSlot part)
		{
			if (m_selectPart == part)
			{
				return;
			}

			if (m_eventPartChange != null)
			{
				m_eventPartChange(part);
			}

		}
	}
}
