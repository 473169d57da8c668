/*
 * Filters a list of Card models by one FilterType. GetFilterCard starts from a copy of the input.
 * For every type except TYPE_NONE, it replaces that copy with the result of a matching private
 * filter. Each filter builds a new list of the cards that pass one test on canPromoto, jobRank,
 * locked or equipmentList. The input list is not changed, and input order is kept.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// カードリストを指定されたフィルタ条件でフィルタリングするクラス
	/// </summary>
	public class CardFilter
	{
		public static class Constants
		{
			/// <summary>
			/// Labels are in the same order as the FilterType values, so FilterName[(int)type]
			/// gives the label for a type.
			/// </summary>
			public static readonly string[] FilterName = { "▼絞り込みなし", "▼転身可能", "▼基本職", "▼上級職", "▼施錠あり", "▼施錠なし", "▼装備あり", "▼装備なし" };
		}

		public enum FilterType
		{
			TYPE_NONE = 0,						// none
			TYPE_CAN_PROMOTO = 1,				// 転身可能
			TYPE_BASE_JOB = 2,					// 基本職
			TYPE_SENIOR_JOB = 3,				// 上級職
			TYPE_LOCK = 4,						// ロックされている
			TYPE_NO_LOCK = 5,					// ロックされていない
			TYPE_EQUIPMENTS = 6,				// 装備あり
			TYPE_NO_EQUIPMENTS = 7,				// 装備なし
		}

		/// <summary>
		/// 設定されたフィルタからカードリストを返す
		/// </summary>
		/// <param name="cardList">カード一式</param>
		/// <param name="type">フィルタ条件</param>
		/// <returns>フィルタされたカードリスト</returns>
		public static List<Card> GetFilterCard(List<Card> cardList, FilterType type)
		{
			// The copy is returned for TYPE_NONE and for any value the switch does not list, so
			// callers always get a new list.
			var filterdCardList = new List<Card>(cardList);

			switch (type)
			{
				case FilterType.TYPE_CAN_PROMOTO:
					filterdCardList = FilterCanPromoto(cardList);
					break;
				case FilterType.TYPE_BASE_JOB:
					filterdCardList = FilterBaseJob(cardList);
					break;
				case FilterType.TYPE_SENIOR_JOB:
					filterdCardList = FilterSeniorJob(cardList);
					break;
				case FilterType.TYPE_LOCK:
					filterdCardList = FilterLock(cardList);
					break;
				case FilterType.TYPE_NO_LOCK:
					filterdCardList = FilterNoLock(cardList);
					break;
				case FilterType.TYPE_EQUIPMENTS:
					filterdCardList = FilterEquipments(cardList);
					break;
				case FilterType.TYPE_NO_EQUIPMENTS:
					filterdCardList = FilterNoEquipments(cardList);
					break;
			}

			return filterdCardList;
		}

		private static List<Card> FilterCanPromoto(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				if (i.canPromoto)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterBaseJob(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				if (i.jobRank == 1)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterSeniorJob(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				// Job ranks 2 and 3 both count as senior. Cards of any other rank, apart from 1,
				// fall into neither the base nor the senior filter.
				if (i.jobRank == 2 || i.jobRank == 3)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterLock(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				if (i.locked)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterNoLock(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				if (!i.locked)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterEquipments(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				// A card counts as equipped when equipmentList is non-null, even if that list is
				// empty.
				if (i.equipmentList != null)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}

		private static List<Card> FilterNoEquipments(List<Card> cardList)
		{
			var cardFilteredList = new List<Card>();
			foreach (var i in cardList)
			{
				if (i.equipmentList == null)
				{
					cardFilteredList.Add(i);
				}
			}

			return cardFilteredList;
		}
	}
}
