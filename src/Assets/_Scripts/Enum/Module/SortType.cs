/*
 * Sort keys numbered zero to five; default(SortType) is LEVEL.
 */
using UnityEngine;

namespace Quavibex.Types {
	public enum SortType {
		LEVEL		= 0,
		RARITY		= 1,
		CARD_SEQ_ID	= 2,
		ASSIGN		= 3,
		CARD_NAME	= 4,
		CARD_NO		= 5,
	}
}
