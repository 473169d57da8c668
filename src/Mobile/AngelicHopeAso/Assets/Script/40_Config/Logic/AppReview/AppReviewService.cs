/*
 * Decides when a review prompt may be offered and opens it. Eligibility comes from save-data
 * flags: a global SpAppReview value plus one per trigger type, each 0 until Achivement writes 1.
 * Reserve and CheckReserved keep a pending-trigger list only in memory; OpenView marks the trigger
 * achieved and clears it from that list before adding the modal view.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace Quavibex
{
	public class AppReviewService : Singleton<AppReviewService>
	{
		List<AppReviewType> reserves = new List<AppReviewType>();

		public bool Reviewable
		{
			get
			{
				if (!ConfigService.Instance.General.IsSP())
				{
					return false;
				}

				// The cast needs a boxed int in save data or it throws; nothing in this class
				// writes SpAppReview.
				return (int)SingletonComponent<SaveDataService>.Instance.GetValue("SpAppReview") == 0;
			}
		}

		public bool CheckReviewable(AppReviewType type)
		{
			if (!Reviewable)
			{
				return false;
			}

			var saveData = SingletonComponent<SaveDataService>.Instance;

			switch (type)
			{
				case AppReviewType.QuestClear:
					return (int)saveData.GetValue("SpAppReviewQuestClear") == 0;

				case AppReviewType.CardQuestClear:
					return (int)saveData.GetValue("SpAppReviewCardQuestClear") == 0;

				case AppReviewType.CardLove:
					return (int)saveData.GetValue("SpAppReviewCardLove") == 0;

				// Any other type, GetCard included, counts as reviewable whenever Reviewable
				// holds.
				default:
					return true;
			}
		}

		public bool CheckReserved(AppReviewType type)
		{
			return Reviewable && reserves.Contains(type);
		}

		public void Achivement(AppReviewType type)
		{
			var saveData = SingletonComponent<SaveDataService>.Instance;

			switch (type)
			{
				case AppReviewType.GetCard:
					saveData.SetValue("SpAppReviewGetCard", 1);
					break;

				case AppReviewType.QuestClear:
					saveData.SetValue("SpAppReviewQuestClear", 1);
					break;

				case AppReviewType.CardQuestClear:
					saveData.SetValue("SpAppReviewCardQuestClear", 1);
					break;

				case AppReviewType.CardLove:
					saveData.SetValue("SpAppReviewCardLove", 1);
					break;
			}

			// Runs for every type, even ones without a save flag, so an achieved trigger is always
			// cleared from the reserve list.
			reserves.Remove(type);
		}

		public void Reserve(AppReviewType type)
		{
			if (reserves.Contains(type))
			{
				return;
			}

			reserves.Add(type);
		}

		public void OpenView(AppReviewType type, string value = null, UnityAction callback = null)
		{
			if (callback == null)
			{
				// A no-op delegate keeps OnClose non-null for the view.
				callback = () => { };
			}

			Achivement(type);

			SingletonComponent<ViewService>.Instance.AddModalView(new AppReviewView.Context()
			{
				ReviewType = type,
				Value = value,
				OnClose = callback,
			});
		}
	}
}
