/*
 * Drives a slider that shows progress through the current level. SetExpInfo sets a fixed fraction.
 * SetExpAnimation prepares an animation that MoveGage advances by 0.02 per call: it fills and
 * resets once per gained level, then moves to the final fraction. EndMoveGage jumps to the end of
 * the current round.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class QuestResultExpGuage : MonoBehaviour 
	{

		[SerializeField]
		Slider slider;

		private static class Constants
		{
			public const float frameMoveWidth = 0.02f;
		}

		private float moveWidth;
		private long roundGage;

		/// <summary>
		/// roundGage holds the number of levels gained. With none, moveWidth becomes the final
		/// fraction minus the starting fraction, clamped at 0.
		/// </summary>
		public void SetExpAnimation(long beforeStartExp, long beforeExp, long beforeNextExp,
			long afterStartExp, long nowExp, long afterNextExp, long upLevel)
		{
			roundGage = upLevel;
			slider.value = 0f;

			long beforeLevelUpExp = beforeNextExp - beforeStartExp;
			long beforeNowExp = beforeExp - beforeStartExp;
			long afterLevelUpExp = nowExp - afterStartExp;
			long afterNowExp = afterNextExp - afterStartExp;
			if(afterNowExp <= 0)
			{
				moveWidth = 0f;
				slider.value = 1.0f;
			}
			else
			{
				moveWidth = afterLevelUpExp / (float)afterNowExp;
				float value = beforeNowExp / (float)beforeLevelUpExp;
				slider.value = value;
				
				if(roundGage <= 0)
				{
					moveWidth -= value;
					if(moveWidth < 0.0f)
					{
						moveWidth = 0.0f;
					}
				}
			}
		}

		/// <summary>
		/// The fraction is (nowExp − startExp) / (nextExp − startExp); start 100, now 150 and next
		/// 200 give 0.5.
		/// </summary>
		public void SetExpInfo(long startExp, long nowExp, long nextExp)
		{
			long nowMin = nextExp - startExp;
			long nowMax = nowExp - startExp;
			slider.value = (float)nowMax / (float)nowMin;
		}

		/// <summary>
		/// Returns 1 when a full bar wraps back to 0, 2 when the last step lands, and 0 otherwise.
		/// </summary>
		public int MoveGage()
		{
			int ret = 0;

			if(roundGage <= 0)
			{
				if(moveWidth <= Constants.frameMoveWidth)
				{
					slider.value += moveWidth;
					moveWidth = 0.0f;
					ret = 2;
				}
				else
				{
					moveWidth -= Constants.frameMoveWidth;
					slider.value += Constants.frameMoveWidth;
				}
			}
			else if(slider.value == 1.0f)
			{
				roundGage--;
				slider.value = 0.0f;
				ret = 1;
			}
			else
			{
				if(slider.value + Constants.frameMoveWidth <= 1.0f)
				{
					slider.value += Constants.frameMoveWidth;
				}
				else
				{
					slider.value = 1.0f;
				}
			}
			return ret;
		}

		public bool EndMoveGage()
		{
			bool ret = (roundGage > 0);
			slider.value += moveWidth;
			moveWidth = 0.0f;
			return ret;
		}
	}
}
