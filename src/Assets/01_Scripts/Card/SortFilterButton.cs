/*
 * Drives a sort/filter bar that can be set up for cards, equipment, items or strategies. A Setup
 * method stores the starting condition, order and filter as plain ints. It wires the main button
 * to open the matching popup through ViewService, wires the order button to ChangeOrder, and draws
 * the labels. When the popup closes, its callback writes the chosen condition and filter back into
 * the shared ints, redraws the display and raises OnSortFilterChanged only if either value
 * changed. The typed getters cast the same ints back to each family's enums, so only the family
 * passed to Setup reads sensibly.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SortFilterButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        public Button FilterButton;
        public Button SortButton;
        [SerializeField]
        private Text orderText;
        [SerializeField]
        private Button orderButton;
        [SerializeField]
        private Text filterText;
        [SerializeField]
        private GenerationIcon generationIcon;
        [SerializeField]
        private TribeIcon tribeIcon;
        [SerializeField]
        private JobIcon jobIcon;

        /// <summary>
        /// Shared by all four families: each Setup casts its own enum into these ints, and the
        /// popup close callbacks and ChangeOrder overwrite them.
        /// </summary>
        private int conditionType;
        private int orderType;
        private int filterType;

        public Button Button => button;
        public Text OrderText => orderText;
        public Button OrderButton => orderButton;
        public Text FilterText => filterText;
        /// <summary>
        /// Each getter reinterprets the shared int as the named family's enum. A getter of another
        /// family than the one used in Setup returns whatever member of that enum has the same
        /// number.
        /// </summary>
        public SortCard.eConditionType CardConditionType => (SortCard.eConditionType)conditionType;
        public SortCard.eOrderType CardOrderType => (SortCard.eOrderType)orderType;
        public FilterCard.eFilterType CardFilterType => (FilterCard.eFilterType)filterType;
        public SortEquipments.eConditionType EquipmentConditionType => (SortEquipments.eConditionType)conditionType;
        public SortEquipments.eOrderType EquipmentOrderType => (SortEquipments.eOrderType)orderType;
        public FilterEquipment.eFilterType EquipmentFilterType => (FilterEquipment.eFilterType)filterType;
        public SortItem.eConditionType ItemConditionType => (SortItem.eConditionType)conditionType;
        public SortItem.eOrderType ItemOrderType => (SortItem.eOrderType)orderType;
        public FilterItem.eFilterType ItemFilterType => (FilterItem.eFilterType)filterType;
        public SortStrategy.eConditionType StrategyConditionType => (SortStrategy.eConditionType)conditionType;
        public SortStrategy.eOrderType StrategyOrderType => (SortStrategy.eOrderType)orderType;
        public FilterStrategy.eFilterType StrategyFilterType => (FilterStrategy.eFilterType)filterType;
        /// <summary>
        /// Called from a popup's close callback, and only when the condition or filter differs from
        /// the values stored before the popup opened.
        /// </summary>
        public Action OnSortFilterChanged { get; set; }
        /// <summary>
        /// Called by ChangeOrder after every toggle, whether the toggle came from the order button
        /// or a direct call.
        /// </summary>
        public Action OnOrderChanged { get; set; }
        /// <summary>
        /// Invoked right after a popup view is added, not when it closes.
        /// </summary>
        public Action OnOpenSortFilter { get; set; }

        /// <summary>
        /// Stores the card defaults and callbacks, subscribes the two buttons, then draws the order
        /// label and card icons. The showConditionType and showFilterType captured here are passed
        /// to the popup on every click.
        /// </summary>
        public void SetupCard(SortCard.eConditionType cardConditionType = SortCard.eConditionType.TypeId, SortCard.eOrderType cardOrderType = SortCard.eOrderType.TypeAscending, FilterCard.eFilterType cardFilterType = FilterCard.eFilterType.TypeNone, Action onSortFilterChanged = null, Action onOrderChanged = null, SortFilterView.CardShowConditionType showConditionType = default(SortFilterView.CardShowConditionType), SortFilterView.CardShowFilterType showFilterType = default(SortFilterView.CardShowFilterType))
        {
            conditionType = (int)cardConditionType;
            orderType = (int)cardOrderType;
            filterType = (int)cardFilterType;
            OnSortFilterChanged = onSortFilterChanged;
            OnOrderChanged = onOrderChanged;
            button.OnClickAsObservable().Subscribe(_ =>
            {
                OpenCardSortFilterPopup(showConditionType, showFilterType);
            });
            orderButton.OnClickAsObservable().Subscribe(_ =>
            {
                ChangeOrder();
            });
            // Both displays are drawn here because nothing else refreshes them until a click or a
            // popup close.
            UpdateOrderDisp();
            UpdateCardFilterDisp();
        }

        /// <summary>
        /// Same flow as SetupCard with the equipment enums; its filter display changes only the job
        /// icon.
        /// </summary>
        public void SetupEquipment(SortEquipments.eConditionType equipmentConditionType = SortEquipments.eConditionType.TypeBase, SortEquipments.eOrderType equipmentOrderType = SortEquipments.eOrderType.TypeAscending, FilterEquipment.eFilterType equipmentFilterType = FilterEquipment.eFilterType.TypeNone, Action onSortFilterChanged = null, Action onOrderChanged = null, SortFilterView.EquipmentShowConditionType showConditionType = default(SortFilterView.EquipmentShowConditionType), SortFilterView.EquipmentShowFilterType showFilterType = default(SortFilterView.EquipmentShowFilterType))
        {
            conditionType = (int)equipmentConditionType;
            orderType = (int)equipmentOrderType;
            filterType = (int)equipmentFilterType;
            OnSortFilterChanged = onSortFilterChanged;
            OnOrderChanged = onOrderChanged;
            button.OnClickAsObservable().Subscribe(_ =>
            {
                OpenEquipmentSortFilterPopup(showConditionType, showFilterType);
            });
            orderButton.OnClickAsObservable().Subscribe(_ =>
            {
                ChangeOrder();
            });
            UpdateOrderDisp();
            UpdateEquipmentFilterDisp();
        }

        /// <summary>
        /// Same flow as SetupCard for items; the item display writes only the condition label and
        /// leaves the three icons as they are.
        /// </summary>
        public void SetupItem(SortItem.eConditionType itemConditionType = SortItem.eConditionType.TypeBase, SortItem.eOrderType itemOrderType = SortItem.eOrderType.TypeAscending, FilterItem.eFilterType itemFilterType = FilterItem.eFilterType.TypeNone, Action onSortFilterChanged = null, Action onOrderChanged = null, SortFilterView.ItemShowConditionType showConditionType = default(SortFilterView.ItemShowConditionType), SortFilterView.ItemShowFilterType showFilterType = default(SortFilterView.ItemShowFilterType))
        {
            conditionType = (int)itemConditionType;
            orderType = (int)itemOrderType;
            filterType = (int)itemFilterType;
            OnSortFilterChanged = onSortFilterChanged;
            OnOrderChanged = onOrderChanged;
            button.OnClickAsObservable().Subscribe(_ =>
            {
                OpenItemSortFilterPopup(showConditionType, showFilterType);
            });
            orderButton.OnClickAsObservable().Subscribe(_ =>
            {
                ChangeOrder();
            });
            UpdateOrderDisp();
            UpdateItemFilterDisp();
        }

        /// <summary>
        /// Same flow as SetupCard for strategies; like items, only the condition label is redrawn.
        /// </summary>
        public void SetupStrategy(SortStrategy.eConditionType strategyConditionType = SortStrategy.eConditionType.TypeBase, SortStrategy.eOrderType strategyOrderType = SortStrategy.eOrderType.TypeAscending, FilterStrategy.eFilterType strategyFilterType = FilterStrategy.eFilterType.TypeNone, Action onSortFilterChanged = null, Action onOrderChanged = null, SortFilterView.StrategyShowConditionType showConditionType = default(SortFilterView.StrategyShowConditionType), SortFilterView.StrategyShowFilterType showFilterType = default(SortFilterView.StrategyShowFilterType))
        {
            conditionType = (int)strategyConditionType;
            orderType = (int)strategyOrderType;
            filterType = (int)strategyFilterType;
            OnSortFilterChanged = onSortFilterChanged;
            OnOrderChanged = onOrderChanged;
            button.OnClickAsObservable().Subscribe(_ =>
            {
                OpenStrategySortFilterPopup(showConditionType, showFilterType);
            });
            orderButton.OnClickAsObservable().Subscribe(_ =>
            {
                ChangeOrder();
            });
            UpdateOrderDisp();
            UpdateStrategyFilterDisp();
        }

        public void SetFilterIcon(string key = null)
        {

        }

        /// <summary>
        /// Opens the card popup with the current condition and filter preselected, cast back from
        /// the shared ints to card enums.
        /// </summary>
        public void OpenCardSortFilterPopup(SortFilterView.CardShowConditionType showConditionType, SortFilterView.CardShowFilterType showFilterType)
        {
            ViewService.Instance.AddView(new SortFilterView.CardContext
            {
                OnClose = (sort, filter) =>
                {
                    // Computed before the fields are overwritten; in the other order it would
                    // compare the new values with themselves and never report a change. Example:
                    // stored condition 2 and filter 0, popup returns 2 and 17, so isChanged is
                    // true.
                    var isChanged = !(conditionType == (int)sort && filterType == (int)filter);
                    conditionType = (int)sort;
                    filterType = (int)filter;
                    // Redrawn even when nothing changed, so closing without edits draws the same
                    // label and icons again.
                    UpdateCardFilterDisp();
                    if (isChanged && OnSortFilterChanged != null)
                    {
                        OnSortFilterChanged();
                    }
                },
                SelectedConditionType = (SortCard.eConditionType)conditionType,
                SelectedFilterType = (FilterCard.eFilterType)filterType,
                ShowConditionType = showConditionType,
                ShowFilterType = showFilterType
            });

            OnOpenSortFilter?.Invoke();
        }

        /// <summary>
        /// Equipment counterpart of OpenCardSortFilterPopup, with the same close handling and
        /// change check.
        /// </summary>
        public void OpenEquipmentSortFilterPopup(SortFilterView.EquipmentShowConditionType showConditionType, SortFilterView.EquipmentShowFilterType showFilterType)
        {
            ViewService.Instance.AddView(new SortFilterView.EquipmentContext
            {
                OnClose = (sort, filter) =>
                {
                    var isChanged = !(conditionType == (int)sort && filterType == (int)filter);
                    conditionType = (int)sort;
                    filterType = (int)filter;
                    UpdateEquipmentFilterDisp();
                    if (isChanged && OnSortFilterChanged != null)
                    {
                        OnSortFilterChanged();
                    }
                },
                SelectedConditionType = (SortEquipments.eConditionType)conditionType,
                SelectedFilterType = (FilterEquipment.eFilterType)filterType,
                ShowConditionType = showConditionType,
                ShowFilterType = showFilterType
            });

            OnOpenSortFilter?.Invoke();
        }

        /// <summary>
        /// Item counterpart of OpenCardSortFilterPopup, with the same close handling.
        /// </summary>
        public void OpenItemSortFilterPopup(SortFilterView.ItemShowConditionType showConditionType, SortFilterView.ItemShowFilterType showFilterType)
        {
            ViewService.Instance.AddView(new SortFilterView.ItemContext
            {
                OnClose = (sort, filter) =>
                {
                    var isChanged = !(conditionType == (int)sort && filterType == (int)filter);
                    conditionType = (int)sort;
                    filterType = (int)filter;
                    UpdateItemFilterDisp();
                    if (isChanged && OnSortFilterChanged != null)
                    {
                        OnSortFilterChanged();
                    }
                },
                SelectedConditionType = (SortItem.eConditionType)conditionType,
                SelectedFilterType = (FilterItem.eFilterType)filterType,
                ShowConditionType = showConditionType,
                ShowFilterType = showFilterType
            });

            OnOpenSortFilter?.Invoke();
        }

        /// <summary>
        /// Strategy counterpart of OpenCardSortFilterPopup, with the same close handling.
        /// </summary>
        public void OpenStrategySortFilterPopup(SortFilterView.StrategyShowConditionType showConditionType, SortFilterView.StrategyShowFilterType showFilterType)
        {
            ViewService.Instance.AddView(new SortFilterView.StrategyContext
            {
                OnClose = (sort, filter) =>
                {
                    var isChanged = !(conditionType == (int)sort && filterType == (int)filter);
                    conditionType = (int)sort;
                    filterType = (int)filter;
                    UpdateStrategyFilterDisp();
                    if (isChanged && OnSortFilterChanged != null)
                    {
                        OnSortFilterChanged();
                    }
                },
                SelectedConditionType = (SortStrategy.eConditionType)conditionType,
                SelectedFilterType = (FilterStrategy.eFilterType)filterType,
                ShowConditionType = showConditionType,
                ShowFilterType = showFilterType
            });

            OnOpenSortFilter?.Invoke();
        }

        /// <summary>
        /// Flips between the two order values: 0 becomes 1, and 1 or any other stored value becomes
        /// 0. For example, TypeDescending (1) turns into TypeAscending (0). The label is updated
        /// before OnOrderChanged runs, so the callback already sees the new order through the typed
        /// getters.
        /// </summary>
        public void ChangeOrder()
        {
            orderType = orderType == 0
                ? 1
                : 0;
            UpdateOrderDisp();
            if (OnOrderChanged != null)
            {
                OnOrderChanged();
            }
        }

        private void UpdateOrderDisp()
        {
            // Every family reads its order label from SortCard.OrderNameList, indexed by the raw
            // order int, so that list needs entries at 0 and 1.
            orderText.text = SortCard.OrderNameList[orderType];
        }

        private void UpdateCardFilterDisp()
        {
            // The label shows the name of the sort condition, looked up by position in
            // SortCard.NameList; the filter value only drives the icons below.
            filterText.text = SortCard.NameList[conditionType];
            // Filter values 15 and 16 map to generation icon keys "2" and "3"; for example, 16 -
            // 15 + 2 = 3.
            if (15 <= filterType && filterType <= 16)
            {
                generationIcon.gameObject.SetActive(true);
                generationIcon.ChangeTexture((filterType - 15 + 2).ToString());
            }
            else
            {
                generationIcon.gameObject.SetActive(false);
            }

            // Values 17 to 19 map to tribe keys "1" to "3"; for example, 18 gives 18 - 17 + 1 = 2.
            if (17 <= filterType && filterType <= 19)
            {
                tribeIcon.gameObject.SetActive(true);
                tribeIcon.ChangeTexture((filterType - 17 + 1).ToString());
            }
            else
            {
                tribeIcon.gameObject.SetActive(false);
            }

            // Values 20 to 27 map to job keys "101" to "108"; for example, 23 gives 104. The three
            // ranges don't overlap, so at most one icon is shown.
            if (20 <= filterType && filterType <= 27)
            {
                jobIcon.gameObject.SetActive(true);
                jobIcon.ChangeTexture((filterType - 20 + 101).ToString());
            }
            else
            {
                jobIcon.gameObject.SetActive(false);
            }
        }

        private void UpdateEquipmentFilterDisp()
        {
            filterText.text = SortEquipments.NameList[conditionType];
            // Equipment filter values 1 to 8 map to job keys "101" to "108"; for example, 3 gives
            // 103. Any other value hides the job icon, and the generation and tribe icons are left
            // as they are.
            if (1 <= filterType && filterType <= 8)
            {
                jobIcon.gameObject.SetActive(true);
                jobIcon.ChangeTexture((filterType - 1 + 101).ToString());
            }
            else
            {
                jobIcon.gameObject.SetActive(false);
            }
        }

        private void UpdateItemFilterDisp()
        {
            filterText.text = SortItem.NameList[conditionType];
        }

        private void UpdateStrategyFilterDisp()
        {
            filterText.text = SortStrategy.NameList[conditionType];
        }
    }
}
