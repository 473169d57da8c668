/*
 * Names the kinds of app review trigger as enum values 0 to 3.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{
	public enum AppReviewType
	{
		GetCard = 0,
		QuestClear = 1,
		CardQuestClear = 2,
		CardLove = 3
	}
}
