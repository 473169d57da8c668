using UnityEngine;

/// <summary>
/// DMMのセーブデータ区分
/// </summary>

namespace Quavibex.Types
{
	public enum SavedataType
	{
		/// <summary>
		/// No member is 0, so a default value matches neither member.
		/// </summary>
		DMM				= 1,
		GUEST				= 2,
	}
}
