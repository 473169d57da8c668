using LWF;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex.Battle
{
	// 座標変換マネージャ
	public class BattleLayouter
	{
		public static class Constants
		{
			//1マスの大きさ
			public const float GridSize			= 0.09784999f;   

			//味方キャラの基準となる初期スロットの座標
			public const float BaseSlotAlly		= 4;

			//敵キャラの基準となる初期スロットの座標
			public const float BaseSlotEnemy	= 10;

			//味方ボスキャラの基準となる初期スロットの座標
			public const float BaseBossSlotAlly	= 2.5f;

			//敵ボスキャラの基準となる初期スロットの座標
			public const float BaseBossSlotEnemy	= 10;
		}

		/// <summary>
		/// スロットからキャラクターモデルの絶対座標を取得
		/// </summary>
		/// <returns>The slot position.</returns>
		/// <param name="unit">Unit.</param>
		public static Vector3 SlotToPosition (Unit unit)
		{
			return SlotToPosition (unit.side, unit.slot);
		}

		/// <summary>
		/// スロットからキャラクターモデルの絶対座標を取得
		/// </summary>
		/// <returns>The slot position.</returns>
		/// <param name="side">Side.</param>
		/// <param name="slot">Slot.</param>
		public static Vector3 SlotToPosition (string side, long slot)
		{
			Vector3 grid = SlotToGrid (side, slot);
			return GridToPosition (grid.x, grid.y, grid.z);
		}

		/// <summary>
		/// 味方ボスキャラの座標指定子を返却
		/// </summary>
		/// <returns>The slot grid.</returns>
		/// <param name="side">Side.</param>
		/// <param name="slot">Slot.</param>
		public static Vector3 BossSlotToGrid (string side, long slot)
		{
			// The left side keeps BaseSlotEnemy, equal to BaseBossSlotEnemy at 10; only the right
			// side changes, starting from 2.5 instead of 4.
			return SlotToGrid (side, slot, Constants.BaseSlotEnemy, Constants.BaseBossSlotAlly);
		}

		/// <summary>
		/// スロットからキャラクターモデルの座標指定子を取得
		/// </summary>
		/// <returns>The grid.</returns>
		/// <param name="side">Side.</param>
		/// <param name="slot">Slot.</param>
		/// <param name="baseSlotEnemy">Base slot enemy.</param>
		/// <param name="baseSlotAlly">Base slot ally.</param>
		public static Vector3 SlotToGrid (string side, long slot, float baseSlotEnemy = Constants.BaseSlotEnemy, float baseSlotAlly = Constants.BaseSlotAlly)
		{
			// Three slots per row. Left x runs 5, 3, 1 and z grows by 2 per row; any side other
			// than "left" runs x 1, 3, 5 with z shrinking. E.g. slot 4 gives (3, 0, 12) on the
			// left and (3, 0, 2) on the right.
			if (side == "left") {
				return new Vector3 (5 - (slot % 3) * 2, 0, baseSlotEnemy + Mathf.Floor (slot / 3f) * 2);
			}

			return new Vector3 (1 + (slot % 3) * 2, 0, baseSlotAlly - Mathf.Floor (slot / 3f) * 2);
		}

		/// <summary>
		/// 座標指定子を絶対座標に変換
		/// </summary>
		/// <returns>The to position.</returns>
		/// <param name="v">V.</param>
		public static Vector3 GridToPosition (Vector2 v)
		{
			// The Vector2 y becomes the z axis; height is always 0.
			return GridToPosition (v.x, 0, v.y);
		}

		/// <summary>
		/// 座標指定子を絶対座標に変換
		/// </summary>
		/// <returns>The to position.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="z">The z coordinate.</param>
		public static Vector3 GridToPosition (float x, float y, float z)
		{
			// Grid units times GridSize give world units, e.g. grid (3, 0, 12) becomes about
			// (0.294, 0, 1.174).
			return new Vector3 (x, y, z) * Constants.GridSize;
		}
	}
}
