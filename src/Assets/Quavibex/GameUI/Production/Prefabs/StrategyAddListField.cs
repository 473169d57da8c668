/*
 * Scrollable single-select list of StrategyListButton rows with a sort/filter control whose
 * setting is kept in save data as one packed integer. Setup creates one button per strategy in
 * strategyButtonList, in the same order as strategies. SetFilterButton then detaches the shown
 * buttons, reattaches those that pass the filter in sorted order and saves the setting. Selection
 * is an index into the unfiltered list, -1 meaning none, and every click raises
 * onClickStrategyEvent so the owner can re-read GetSelectIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class StrategyAddListField : MonoBehaviour
	{
		// 戦術に対するイベント
		public event Action onClickStrategyEvent = null;

		[SerializeField] private SortFilterButton sortFilterButton = null;
		[SerializeField] private Button filterButton = null;
		[SerializeField] private Text filterText = null;
		[SerializeField] private ScrollPager scrollPager = null;
		[SerializeField] private StrategyListButton buttonPrefab = null;

		List<StrategyListButton> strategyButtonList = null;
		List<StrategyListButton> filterStrategyButtonList = null;
		List<Quavibex.Models.Strategy> strategies = null;
		int strategyIndex = -1;

		//------------------------------
		// 初期化

		void Awake()
		{
			// The packed value holds order in the ones digit, condition in the tens and hundreds,
			// and filter from the thousands up: 2031 gives order 1, condition 3, filter 2.
			int sortAndFilterData = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortStrategy");

			int sortOrderType = sortAndFilterData % 10;
			int sortConditionType = (sortAndFilterData / 10) % 100;
			int filterConditionType = (sortAndFilterData / 1000);

			// SetFilterButton is passed for both callbacks so any sort or filter change reapplies
			// the list and saves it.
			sortFilterButton.SetupStrategy((SortStrategy.eConditionType)sortConditionType, (SortStrategy.eOrderType)sortOrderType, (FilterStrategy.eFilterType)filterConditionType, SetFilterButton, SetFilterButton);
		}

		//--------------------------------------
		// セットアップ

		public void Setup(List<Quavibex.Models.Strategy> strategies)
		{
			this.strategies = strategies;
			// The old index pointed into the previous list, so selection is cleared.
			strategyIndex = -1;
			SetList();
			SetFilterButton();
		}

		void SetList()
		{
			// With null strategies the existing buttons are left as they are.
			if (strategies == null)
			{
				return;
			}

			scrollPager.SetForcePageOne();

			// Old buttons are destroyed before the new set is created, so rows never accumulate
			// across Setup calls.
			DestroyButton();
			strategyButtonList = new List<StrategyListButton>();

			for (int i = 0; i < strategies.Count; i++)
			{
				StrategyListButton commandButton = Instantiate(buttonPrefab);
				scrollPager.SetChild(commandButton.gameObject);

				commandButton.Setup(strategies[i]);
				commandButton.SetIndex(i);
				commandButton.onClickStrategyEvent += onCommandClick;

				strategyButtonList.Add(commandButton);
			}

			// Until filtering runs, every button counts as shown; both fields refer to the same
			// list.
			filterStrategyButtonList = strategyButtonList;
		}

		void SetFilterButton()
		{
			List<Quavibex.Models.Strategy> filterList = FilterStrategy.GetFilterItem(strategies, sortFilterButton.StrategyFilterType);
			filterList = SortStrategy.GetStrategySortList(filterList, sortFilterButton.StrategyConditionType, sortFilterButton.StrategyOrderType);

			// RemoveChild is given this popup's GameObject, found by type, so one must be present
			// in the scene.
			StrategyAddStrategyPopUp removeParent = FindObjectOfType<StrategyAddStrategyPopUp>();
			filterStrategyButtonList.ForEach((filterButton)=>
				{
					scrollPager.RemoveChild(filterButton.gameObject, removeParent.gameObject);
				}
			);
			filterStrategyButtonList = new List<StrategyListButton>();

			// Filtered items are matched back to buttons by strategyId, taking the first match, so
			// the buttons keep the filtered sort order.
			for (int i = 0; i < filterList.Count; i++)
			{
				for (int j = 0; j < strategies.Count; j++)
				{
					if (strategies[j].strategyId == filterList[i].strategyId)
					{
						scrollPager.SetChild(strategyButtonList[j].gameObject);
						filterStrategyButtonList.Add(strategyButtonList[j]);
						break;
					}
				}
			}

			scrollPager.SetForcePageOne();

			{
				// 新しく設定を保存
				int value = ((int)sortFilterButton.StrategyOrderType ) + ((int)sortFilterButton.StrategyConditionType * 10) + ((int)sortFilterButton.StrategyFilterType * 1000);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortStrategy",value);
				SingletonComponent<SaveDataService>.Instance.Save();
			}
		}

		public int GetSelectIndex()
		{
			return strategyIndex;
		}

		protected void DestroyButton()
		{
			scrollPager.AllChildDestroy();
		}

		//------------------------------
		// イベント処理

		void onCommandClick(Quavibex.Models.Strategy strategy, int index, bool selectFlag)
		{
			// selectFlag is the button's selected state before the click, so clicking the selected
			// row deselects it.
			if (selectFlag)
			{
				if (strategyButtonList.Count > index)
				{
					strategyButtonList[index].SetUnselectCard();
				}
				strategyIndex = -1;
			}
			else
			{
				// Otherwise the previously selected row is cleared first, keeping at most one row
				// selected.
				if (strategyIndex >= 0 && strategyButtonList.Count > strategyIndex)
				{
					strategyButtonList[strategyIndex].SetUnselectCard();
				}
				if (strategyButtonList.Count > index)
				{
					strategyButtonList[index].SetSelectCard();
				}
				strategyIndex = index;
			}

			if (onClickStrategyEvent != null) {
				onClickStrategyEvent();
			}
		}
	}
}
