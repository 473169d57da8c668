/*
 * Login bonus view that takes the special bonus list from its EventViewContext and sets the line
 * icon count to six. It then waits for the base class Initialized coroutine to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// 16122801/No.10 ログインボーナス
	/// </summary>
	public class Event16122801LoginBonusView: LoginBonusSpecialBaseView 
	{

		private static class Constants
		{
			// ボーナスをもらえるNOの数
			public const int LineIconCount = 6;
				
		}

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{
			context = viewLoadEvent.GetContext<EventViewContext>();


			m_specialBonusList = context.specialBonusList;
			lineIconCount = Constants.LineIconCount;

			yield return Initialized();
		}

	}
}
