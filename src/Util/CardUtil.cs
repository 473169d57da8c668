/*
 * Numbers card facial expressions from Base at 0 to Special6 at 13, including six numbered special
 * faces.
 */
using System;
using UnityEngine;

namespace Quavibex {
	/// <summary>
	/// 表情パターン.
	/// </summary>
	public enum FacePattern {
		Base = 0,
		Joy = 1,
		Anger = 2,
		Sorrow = 3,
		Lose = 4,
		Normal = 5,
		Close = 6,
		Half = 7,
		Special1 = 8,
		Special2 = 9,
		Special3 = 10,
		Special4 = 11,
		Special5 = 12,
		Special6 = 13
	}
}
