/*
 * Defines a minimal progress contract: a completion flag and a float progress value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {
	/// <summary>
	/// 各種プログレスを抽象化するためのインターフェース.
	/// </summary>
	public interface IProgress {
		bool isDone { get; }
		float progress { get; }
	}
}
