/*
 * Looks up animation and equipment-layer rows in the master data tables and builds resource paths
 * for unit sprites. Each overload that takes a Unit unpacks its fields into the overload that
 * takes raw ids. Every table lookup first converts the card id through CardHelper and narrows rows
 * by motion name or "idle" and, in most lookups, by rank. It then prefers rows for that exact card
 * and falls back to rows for the job and gender. GetLayerOrders turns the chosen rows into a map
 * from frame to sorting order, and side-neutral rows get their sign flipped when the unit is not
 * on the right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;
using Quavibex.Queries;

namespace Quavibex.Battle {
	public static class MotionHelper {
		/// <summary>
		/// ValidateMotionName checks these suffixes in array order and strips the first one that
		/// matches, so "attack_loop" becomes "attack".
		/// </summary>
		static string[] removableSuffixes = new string[] {
			"_in", "_out", "_loop", "_action",
		};

		public static JobAnimation GetMotionData(Unit unit, string motionName) {
			return GetMotionData(
				unit.cardId,
				unit.jobId,
				unit.jobRank,
				unit.gender,
				motionName);
		}
		/// <summary>
		/// The fallback chain returns the first hit from four searches: the card at this rank, then
		/// job and gender at this rank, then job and gender at any rank, then the row with jobId 0
		/// and gender 0. It returns null if all four miss.
		/// </summary>
		public static JobAnimation GetMotionData(long cardId, long jobId, long jobRank, long gender, string motionName) {
			cardId = CardHelper.ConvertGeneration1Image3dMotion(cardId);

			var rows = SingletonComponent<MasterService>.Instance.Get<JobAnimations>().rows;
			// The motion-name filter runs once here, so every fallback below only sees rows for
			// this motion.
			rows = rows.FindAll((i) => i.animationName == motionName);
			var jobAnimation =
				rows.Find((i) => i.cardId == cardId && i.jobRank == jobRank) ??
				rows.Find((i) => i.jobId == jobId && i.gender == gender && i.jobRank == jobRank) ??
				rows.Find((i) => i.jobId == jobId && i.gender == gender) ??
				rows.Find((i) => i.jobId == 0 && i.gender == 0);

			return jobAnimation;
		}

		public static List<JobEquipmentLayer> GetDefaultLayers(Unit unit) {
			return GetDefaultLayers(unit.cardId, unit.jobId, unit.jobRank, unit.jobType, unit.gender, unit.side);
		}
		/// <summary>
		/// Only idle rows at the given rank are used. Card-specific rows win over job-and-gender
		/// rows.
		/// </summary>
		public static List<JobEquipmentLayer> GetDefaultLayers(long cardId, long jobId, long jobRank, long jobType, long gender, string side) {
			cardId = CardHelper.ConvertGeneration1Image3dMotion(cardId);

			var rows = SingletonComponent<MasterService>.Instance.Get<JobEquipmentLayers>().rows;
			rows = rows.FindAll((i) => i.animationName == "idle" && i.jobRank == jobRank);

			var list = rows.FindAll((i) => i.cardId == cardId);
			if (list.Count == 0) {
				list = rows.FindAll((i) => i.jobId == jobId && i.gender == gender);
			}
			// Any side other than "right", including null, selects side 2. Side-specific rows come
			// first, then each side-0 row is appended only if no row for its layer is already
			// present. For example, a layer with side-1 and side-0 rows keeps just the side-1 row
			// for "right" and falls back to the side-0 row for "left".
			var side_i = (side == "right" ? 1 : 2);
			var newList = list.FindAll((i) => i.side == side_i);
			for (var i = 0; i < list.Count; i++) {
				var row = list[i];
				if (row.side == 0 &&
					!newList.Exists((j) => j.layer == row.layer)) {
					newList.Add(row);
				}
			}
			return newList;
		}

		public static List<JobEquipmentLayer> GetLayers(Unit unit, string motionName) {
			return GetLayers(unit.cardId, unit.jobId, unit.jobRank, unit.jobType, unit.gender, unit.side, motionName);
		}
		/// <summary>
		/// Unlike GetDefaultLayers, this method does no side filtering. When the motion has no rows
		/// at this rank, it falls back to idle rows of every rank.
		/// </summary>
		public static List<JobEquipmentLayer> GetLayers(long cardId, long jobId, long jobRank, long jobType, long gender, string side, string motionName) {
			cardId = CardHelper.ConvertGeneration1Image3dMotion(cardId);

			var allRows = SingletonComponent<MasterService>.Instance.Get<JobEquipmentLayers>().rows;
			var rows = allRows.FindAll((i) => i.animationName == motionName && i.jobRank == jobRank);
			if (rows.Count == 0) {
				rows = allRows.FindAll((i) => i.animationName == "idle");
			}

			var list = rows.FindAll((i) => i.cardId == cardId);
			if (list.Count == 0) {
				list = rows.FindAll((i) => i.jobId == jobId && i.gender == gender);
			}

			return list;
		}

		/// <summary>
		/// Builds a map from frame to order for one layer name, skipping rows for the opposite
		/// side. Keys are offsetFrame plus the row frame. For example, offsetFrame 10 with a side-0
		/// row at frame 3 with order 5 gives {13: -5} for "left" and {13: 5} for "right".
		/// </summary>
		public static Dictionary<int, int> GetLayerOrders(List<JobEquipmentLayer> layers, string layer, string side, int offsetFrame) {
			var side_i = (side == "right" ? 1 : 2);
			var backSide_i = (side == "right" ? 1 : -1);
			var orders = new Dictionary<int, int>();
			for (var i = 0; i < layers.Count; i++) {
				var l = layers[i];
				if (l.layer != layer) {
					continue;
				}
				if (l.side != 0 && l.side != side_i) {
					continue;
				}

				var frame = offsetFrame + l.frame;
				var order = l.order;

				// On a repeated frame, a side-specific row replaces the stored order with its own.
				// A side-0 row reuses the stored order before the sign is applied.
				if (orders.ContainsKey(frame)) {
					var prevOrder = orders[frame];
					orders.Remove(frame);

					if (l.side != side_i) {
						order = prevOrder;
					}
				}
				if (l.side == 0) {
					order = order * backSide_i;
				}
				orders.Add(frame, order);
			}
			return orders;
		}

		/// <summary>
		/// The non-"Motion" conversion is used here, unlike the table lookups. "left" maps to
		/// "enemy" and anything else to "ally".
		/// </summary>
		public static string GetDir(long cardId, long jobRank, long jobType, string side) {
			cardId = CardHelper.ConvertGeneration1Image3d(cardId);

			var str_side = (side == "left" ? "enemy" : "ally");
			if (CardHelper.IsUnique(cardId)) {
				return string.Format("{0}/{1}", cardId, str_side);
			} else {
				// Rank 1 puts the rank in the path and other ranks put the job type, so card 123
				// at rank 2 with type 3 on the right gives "123_3/ally".
				var rank_type = (jobRank == 1 ? jobRank : jobType);
				return string.Format("{0}_{1}/{2}", cardId, rank_type, str_side);
			}
		}

		public static string GetWeaponDir(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string side, string layer) {
			cardId = CardHelper.ConvertGeneration1Image3dMotion(cardId);

			var rows = SingletonComponent<MasterService>.Instance.Get<JobEquipmentLayers>().rows;
			rows = rows.FindAll((i) => i.animationName == "idle" && i.jobRank == jobRank);
			// When the card has no idle row at this rank, only the first four digits of the id are
			// kept and padded with zeros, so 12345678 becomes 12340000. Substring throws if the id
			// has fewer than four digits.
			if (rows.FindAll((i) => i.cardId == cardId).Count == 0) {
				cardId = long.Parse(cardId.ToString().Substring(0, 4)) * 10000;
			}

			var str_side = (side == "left" ? "enemy" : "ally");
			weaponImageId = GetValidWeaponImageId(weaponImageId, layer);
			// For example, card 12340000, rank 2, type 3, gender 1, image "w05" on the left gives
			// "12340000_23_m_w05/enemy". Any gender other than 1 gives "f".
			return string.Format("{0}_{1}{2}_{3}_{4}/{5}",
				cardId,
				jobRank, jobType, (gender == 1 ? "m" : "f"), weaponImageId,
				str_side);
		}

		/// <summary>
		/// Weapon layers keep the id as given. Every other layer replaces the last character with
		/// "1", so "w05" becomes "w01".
		/// </summary>
		public static string GetValidWeaponImageId(string weaponImageId, string layer) {
			return layer.StartsWith("weapon")
				? weaponImageId
				: weaponImageId.Remove(weaponImageId.Length - 1) + "1"
			;
		}

		public static string GetMotionImageName(Unit unit, string motionName) {
			return GetMotionImageName(unit.cardId, unit.jobRank, unit.jobType, unit.side, motionName);
		}
		public static string GetMotionImageName(long cardId, long jobRank, long jobType, string side, string motionName) {
			var dir = GetDir(cardId, jobRank, jobType, side);
			return GetMotionImageName(dir, motionName);
		}
		/// <summary>
		/// With no suffix the result is "dir/motion", otherwise "dir/motion_suffix". For example,
		/// "123_3/ally" with "attack_loop" gives "123_3/ally/attack".
		/// </summary>
		public static string GetMotionImageName(string dir, string motionName, string suffix = "") {
			motionName = ValidateMotionName(motionName);

			var format = string.IsNullOrEmpty(suffix) ? "{0}/{1}{2}" : "{0}/{1}_{2}";
			return string.Format(format,
				dir,
				motionName, suffix);
		}
		private static string ValidateMotionName(string motionName) {
			for (var i = 0; i < removableSuffixes.Length; i++) {
				var suffix = removableSuffixes[i];
				if (motionName.EndsWith(suffix)) {
					// Replace removes every occurrence of the matched suffix text, not only the
					// trailing one.
					return motionName.Replace(suffix, string.Empty);
				}
			}
			return motionName;
		}

		/// <summary>
		/// Scales an offset to an integer order in steps of 10, so 0.0123 gives floor(12.3) * 10 =
		/// 120.
		/// </summary>
		public static int GetOrder(float offset) {
			return Mathf.FloorToInt(offset * 1000) * 10;
		}
		/// <summary>
		/// A null layer gives 0. Side-0 orders are negated for any side other than "right", and
		/// side-specific orders are returned unchanged.
		/// </summary>
		public static int GetOrder(JobEquipmentLayer layer, string side) {
			if (layer == null) {
				return 0;
			}
			if (layer.side == 0) {
				return layer.order * (side == "right" ? 1 : -1);
			}
			return layer.order;
		}
	}
}
