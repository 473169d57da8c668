/*
 * A sort-and-filter picker shared by four list kinds: cards, equipment, items and strategies.
 * OnViewDidLoad looks at the concrete context type and hands it to one Setup method. That method
 * shows the kind's containers, wires the decide button, hides the toggles that the context's show
 * options exclude, and switches on the toggles matching the context's current selection. On
 * decide, the view removes itself and passes the first switched-on sort and filter values to
 * OnClose.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System.Linq;

namespace Quavibex
{
	public class SortFilterView : ViewBase
	{
		#region View variables

		[SerializeField]
		Transform[]		cardContainer;
		[SerializeField]
		Transform[]		equipmentContainer;
		[SerializeField]
		Transform[]		itemContainer;
		[SerializeField]
		Transform[]		strategyContainer;
		[SerializeField]
		Button			decideButton;
		[SerializeField]
		ToggleGroup		sortToggleGroup;
		[SerializeField]
		ToggleGroup		filterToggleGroup;

		#region Sort

		/// <summary>
		/// Pairs an enum value with the Toggle that represents it. Each kind subclasses it with its
		/// own sort or filter enum, so every inspector array gets a non-generic element type.
		/// </summary>
		[Serializable]
		class KeyTogglePair<T>
		{
			public T		type;
			public Toggle	toggle;
		}
		[Serializable]
		class CardSortTogglePair : KeyTogglePair<SortCard.eConditionType>
		{
		}
		[Serializable]
		class CardFilterTogglePair : KeyTogglePair<FilterCard.eFilterType>
		{
		}
		[SerializeField]
		CardSortTogglePair[]		cardSortButtons;
		[SerializeField]
		CardFilterTogglePair[]		cardFilterButtons;

		[Serializable]
		class EquipmentSortTogglePair : KeyTogglePair<SortEquipments.eConditionType>
		{
		}
		[Serializable]
		class EquipmentFilterTogglePair : KeyTogglePair<FilterEquipment.eFilterType>
		{
		}
		[SerializeField]
		EquipmentSortTogglePair[]		equipmentSortButtons;
		[SerializeField]
		EquipmentFilterTogglePair[]		equipmentFilterButtons;

		[Serializable]
		class ItemSortTogglePair : KeyTogglePair<SortItem.eConditionType>
		{
		}
		[Serializable]
		class ItemFilterTogglePair : KeyTogglePair<FilterItem.eFilterType>
		{
		}
		[SerializeField]
		ItemSortTogglePair[]		itemSortButtons;
		[SerializeField]
		ItemFilterTogglePair[]		itemFilterButtons;

		[Serializable]
		class StrategySortTogglePair : KeyTogglePair<SortStrategy.eConditionType>
		{
		}
		[Serializable]
		class StrategyFilterTogglePair : KeyTogglePair<FilterStrategy.eFilterType>
		{
		}
		[SerializeField]
		StrategySortTogglePair[]	strategySortButtons;
		[SerializeField]
		StrategyFilterTogglePair[]	strategyFilterButtons;

		[Serializable]
		class FilterTogglePair
		{
			public FilterCard.eFilterType	type;
			public Toggle					toggle;
		}

		#endregion

		#endregion

		#region Context Classes

		/// <summary>
		/// OnClose receives the chosen sort and filter values. The Selected fields decide which
		/// toggles start switched on, and the Show fields decide which toggles are hidden.
		/// </summary>
		public class Context<TCondition, TFilter, TShowCondition, TShowFilter> : ViewContext
		{
			public	Action<TCondition, TFilter>		OnClose;
			public	TCondition						SelectedConditionType;
			public	TFilter							SelectedFilterType;
			public	TShowCondition					ShowConditionType;
			public	TShowFilter						ShowFilterType;
		}
		public class CardContext : Context<SortCard.eConditionType, FilterCard.eFilterType, CardShowConditionType, CardShowFilterType>
		{
		}
		public class EquipmentContext : Context<SortEquipments.eConditionType, FilterEquipment.eFilterType, EquipmentShowConditionType, EquipmentShowFilterType>
		{
		}
		public class ItemContext : Context<SortItem.eConditionType, FilterItem.eFilterType, ItemShowConditionType, ItemShowFilterType>
		{
		}
		public class StrategyContext : Context<SortStrategy.eConditionType, FilterStrategy.eFilterType, StrategyShowConditionType, StrategyShowFilterType>
		{
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// The context is tested with `as` casts in a fixed order, and the first matching type
		/// wins. Each branch ends the coroutine right after its synchronous setup. An unrecognised
		/// context falls through, so no container is shown and the decide button gets no
		/// subscription.
		/// </summary>
		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			if ( viewLoadEvent.Context as CardContext != null )
			{
				SetupCard( viewLoadEvent.Context as CardContext );
				yield break;
			}
			else if ( viewLoadEvent.Context as EquipmentContext != null )
			{
				SetupEquipment( viewLoadEvent.Context as EquipmentContext );
				yield break;
			}
			else if ( viewLoadEvent.Context as ItemContext != null )
			{
				SetupItem( viewLoadEvent.Context as ItemContext );
				yield break;
			}
			else if ( viewLoadEvent.Context as StrategyContext != null )
			{
				SetupStrategy( viewLoadEvent.Context as StrategyContext );
				yield break;
			}

			// 未サポートなContextが来た場合は何もしない
		}

		#endregion

		#region Setups

		void SetupCard(CardContext context)
		{
			// Every Transform in the kind's container array is activated. The other kinds'
			// containers are not touched.
			cardContainer.ToList().ForEach( i => i.gameObject.SetActive( true ) );

			// RemoveSelf runs before OnClose, so the caller is notified after removal has started.
			// First throws if no toggle in either array is on, and then OnClose is never called.
			decideButton.OnClickAsObservable().Subscribe( _ => {
				RemoveSelf();
				if ( context.OnClose != null )
				{
					context.OnClose( cardSortButtons.First( i => i.toggle.isOn ).type, cardFilterButtons.First( i => i.toggle.isOn ).type );
				}
			} );

			// An All value matches no case, so every sort toggle stays visible. For example, Gacha
			// hides the TypeDeck and TypeTrust toggles but keeps the default one.
			switch (context.ShowConditionType)
			{
				case CardShowConditionType.NotDeck:
				{
					// First throws if no entry in cardSortButtons has TypeDeck.
					cardSortButtons.First( i => i.type == SortCard.eConditionType.TypeDeck ).toggle.gameObject.SetActive(false);
					break;
				}
				case CardShowConditionType.Lore:
				{
					// Hides the toggle for the enum's zero value as well as TypeDeck.
					cardSortButtons.Where( i => i.type == default(SortCard.eConditionType) || i.type == SortCard.eConditionType.TypeDeck ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case CardShowConditionType.Gacha:
				{
					cardSortButtons.Where( i => i.type == SortCard.eConditionType.TypeDeck || i.type == SortCard.eConditionType.TypeTrust ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
			}

			// NotGeneration hides only the Generation_02 and Generation_03 filters.
			switch (context.ShowFilterType)
			{
				case CardShowFilterType.NotGeneration:
				{
					cardFilterButtons.Where( i => i.type == FilterCard.eFilterType.Generation_02 || i.type == FilterCard.eFilterType.Generation_03 ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
			}

			// Pre-selection runs after hiding, so a selected value whose toggle was hidden is
			// still switched on, and decide can report it. If no entry matches, no toggle is
			// switched on here, and the inspector's initial toggle states remain.
			var firstSort = cardSortButtons.FirstOrDefault( i => i.type == context.SelectedConditionType );
			if ( firstSort != null )
			{
				firstSort.toggle.isOn = true;
			}
			var firstFilter = cardFilterButtons.FirstOrDefault( i => i.type == context.SelectedFilterType );
			if ( firstFilter != null )
			{
				firstFilter.toggle.isOn = true;
			}
		}

		void SetupEquipment(EquipmentContext context)
		{
			equipmentContainer.ToList().ForEach( i => i.gameObject.SetActive( true ) );

			decideButton.OnClickAsObservable().Subscribe( _ => {
				RemoveSelf();
				if ( context.OnClose != null )
				{
					context.OnClose( equipmentSortButtons.First( i => i.toggle.isOn ).type, equipmentFilterButtons.First( i => i.toggle.isOn ).type );
				}
			} );

			// Equipment ignores ShowConditionType, so all of its sort toggles stay visible.
			switch (context.ShowFilterType)
			{
				case EquipmentShowFilterType.NotJob:
				{
					// This is a numeric range test on the enum, so every member declared between
					// TypeKenshi and TypeShinobi inclusive is hidden. Reordering or inserting
					// members changes which toggles disappear.
					equipmentFilterButtons.Where( i => i.type >= FilterEquipment.eFilterType.TypeKenshi && i.type <= FilterEquipment.eFilterType.TypeShinobi ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case EquipmentShowFilterType.NotJobNotZero:
				{
					// Hides the same job range as NotJob, plus the Level_00 filter.
					equipmentFilterButtons.Where( i => ( i.type >= FilterEquipment.eFilterType.TypeKenshi && i.type <= FilterEquipment.eFilterType.TypeShinobi ) || i.type == FilterEquipment.eFilterType.Level_00 ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
			}
			var firstSort = equipmentSortButtons.FirstOrDefault( i => i.type == context.SelectedConditionType );
			if ( firstSort != null )
			{
				firstSort.toggle.isOn = true;
			}
			var firstFilter = equipmentFilterButtons.FirstOrDefault( i => i.type == context.SelectedFilterType );
			if ( firstFilter != null )
			{
				firstFilter.toggle.isOn = true;
			}
		}

		void SetupItem(ItemContext context)
		{
			itemContainer.ToList().ForEach( i => i.gameObject.SetActive( true ) );

			decideButton.OnClickAsObservable().Subscribe( _ => {
				RemoveSelf();
				if ( context.OnClose != null )
				{
					context.OnClose( itemSortButtons.First( i => i.toggle.isOn ).type, itemFilterButtons.First( i => i.toggle.isOn ).type );
				}
			} );

			switch (context.ShowConditionType)
			{
				case ItemShowConditionType.NotPrice:
				{
					// First throws if itemSortButtons has no TypePrice entry.
					itemSortButtons.First( i => i.type == SortItem.eConditionType.TypePrice ).toggle.gameObject.SetActive(false);
					break;
				}
			}

			// Each case works as an allow-list: every filter toggle not named in the condition is
			// hidden. TypeNone stays visible in every case, and None leaves it as the only visible
			// filter. For example, Booster keeps TypeNone, TypeToumyou and TypeEtc.
			switch (context.ShowFilterType)
			{
				case ItemShowFilterType.None:
				{
					itemFilterButtons.Where( i => i.type != FilterItem.eFilterType.TypeNone ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case ItemShowFilterType.Material:
				{
					// Material keeps TypeNone, TypeRenkin, TypeSeisei, TypeGift, TypeTenshin,
					// TypeKokuin and MaterialEtc.
					itemFilterButtons.Where( i => i.type != FilterItem.eFilterType.TypeNone && i.type != FilterItem.eFilterType.TypeRenkin && i.type != FilterItem.eFilterType.TypeSeisei && i.type != FilterItem.eFilterType.TypeGift && i.type != FilterItem.eFilterType.TypeTenshin && i.type != FilterItem.eFilterType.TypeKokuin && i.type != FilterItem.eFilterType.MaterialEtc ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case ItemShowFilterType.Supply:
				{
					// Supply keeps TypeNone, TypeSumi, TypeInko, TypeHaikeiEmaki and SupplyEtc.
					itemFilterButtons.Where( i => i.type != FilterItem.eFilterType.TypeNone && i.type != FilterItem.eFilterType.TypeSumi && i.type != FilterItem.eFilterType.TypeInko && i.type != FilterItem.eFilterType.TypeHaikeiEmaki && i.type != FilterItem.eFilterType.SupplyEtc ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case ItemShowFilterType.Ornament:
				{
					// Ornament keeps TypeNone, TypeSechi, TypeYuka, TypeUe and TypeMove.
					itemFilterButtons.Where( i => i.type != FilterItem.eFilterType.TypeNone && i.type != FilterItem.eFilterType.TypeSechi && i.type != FilterItem.eFilterType.TypeYuka && i.type != FilterItem.eFilterType.TypeUe && i.type != FilterItem.eFilterType.TypeMove ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
				case ItemShowFilterType.Booster:
				{
					itemFilterButtons.Where( i => i.type != FilterItem.eFilterType.TypeNone && i.type != FilterItem.eFilterType.TypeToumyou && i.type != FilterItem.eFilterType.TypeEtc ).ToList().ForEach( i => i.toggle.gameObject.SetActive(false) );
					break;
				}
			}

			var firstSort = itemSortButtons.FirstOrDefault( i => i.type == context.SelectedConditionType );
			if ( firstSort != null )
			{
				firstSort.toggle.isOn = true;
			}
			var firstFilter = itemFilterButtons.FirstOrDefault( i => i.type == context.SelectedFilterType );
			if ( firstFilter != null )
			{
				firstFilter.toggle.isOn = true;
			}
		}

		/// <summary>
		/// Strategy has no show-option handling, so every strategy toggle stays visible. Both of
		/// its show enums contain only All.
		/// </summary>
		void SetupStrategy(StrategyContext context)
		{
			strategyContainer.ToList().ForEach( i => i.gameObject.SetActive( true ) );

			decideButton.OnClickAsObservable().Subscribe( _ => {
				RemoveSelf();
				if ( context.OnClose != null )
				{
					context.OnClose( strategySortButtons.First( i => i.toggle.isOn ).type, strategyFilterButtons.First( i => i.toggle.isOn ).type );
				}
			} );

			// Same pre-selection rule as the other kinds: only the first entry whose type equals
			// the selected value is switched on.
			var firstSort = strategySortButtons.FirstOrDefault( i => i.type == context.SelectedConditionType );
			if ( firstSort != null )
			{
				firstSort.toggle.isOn = true;
			}
			var firstFilter = strategyFilterButtons.FirstOrDefault( i => i.type == context.SelectedFilterType );
			if ( firstFilter != null )
			{
				firstFilter.toggle.isOn = true;
			}
		}
		#endregion

		#region Context parameter enums

		/// <summary>
		/// Setup switches match every value except All, so All always means that nothing is hidden.
		/// The first member of each of these enums is All, so a context whose Show field is never
		/// assigned hides nothing.
		/// </summary>
		public enum CardShowConditionType
		{
			All,
			NotDeck,
			Lore,
			Gacha,
		}
		public enum CardShowFilterType
		{
			All,
			NotGeneration,
		}
		public enum EquipmentShowConditionType
		{
			All,
		}
		public enum EquipmentShowFilterType
		{
			All,
			NotJob,
			NotJobNotZero,
		}
		public enum ItemShowConditionType
		{
			All,
			NotPrice,
		}
		public enum ItemShowFilterType
		{
			All,
			/// <summary>
			/// Unlike All, None hides every filter toggle except TypeNone.
			/// </summary>
			None,
			Material,
			Supply,
			Ornament,
			Booster,
		}
		public enum StrategyShowConditionType
		{
			All,
		}
		public enum StrategyShowFilterType
		{
			All,
		}

		#endregion
	}
}
