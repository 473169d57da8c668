/*
 * Holds only declarations for a card sort view: its context with the starting condition, order and
 * window type, the two window types, and the callback that returns the chosen condition and order.
 */
using UnityEngine;

namespace Quavibex
{
	public class SortCardView : ViewBase
	{
		public enum eWindowType
		{
			TypeNormal,
			TypeCardQuest,
		}

		public class Context : ViewContext
		{
			public SortCardView.OnCloseWindow closeWindow;
			public SortCard.eConditionType conditionType;
			public SortCard.eOrderType orderType;
			public SortCardView.eWindowType windowType;
		}

		public delegate void OnCloseWindow(SortCard.eConditionType conditionType, SortCard.eOrderType orderType);
	}
}
