/*
 * Shows a count from 0 to 2 as two slots, each showing either its on or its off object, with slot
 * 1 turning on first. Values outside 0 to 2 leave the icons as they were.
 */
using UnityEngine;

namespace Quavibex
{
	public class QuestResultBetIconSet : MonoBehaviour
	{
		[SerializeField]
		private GameObject onIcon1;

		[SerializeField]
		private GameObject offIcon1;

		[SerializeField]
		private GameObject onIcon2;

		[SerializeField]
		private GameObject offIcon2;

		public void SetNum(long num)
		{
			long num2 = num;
			// For example, 1 turns slot 1 on and leaves slot 2 off. Checking the range on the long
			// before the int cast stops large values from wrapping into 0 to 2.
			if (num2 >= 0L && num2 <= 2L)
			{
				switch ((int)num2)
				{
				case 0:
					this.onIcon1.SetActive(false);
					this.onIcon2.SetActive(false);
					this.offIcon1.SetActive(true);
					this.offIcon2.SetActive(true);
					break;
				case 1:
					this.onIcon1.SetActive(true);
					this.onIcon2.SetActive(false);
					this.offIcon1.SetActive(false);
					this.offIcon2.SetActive(true);
					break;
				case 2:
					this.onIcon1.SetActive(true);
					this.onIcon2.SetActive(true);
					this.offIcon1.SetActive(false);
					this.offIcon2.SetActive(false);
					break;
				}
			}
		}
	}
}
