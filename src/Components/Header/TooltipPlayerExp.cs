/*
 * Writes the player's current and next experience from UserService into the tooltip as
 * "exp/nextExp", for example "150/200".
 */
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;

namespace Quavibex
{
	public class TooltipPlayerExp : MonoBehaviour
	{
		[SerializeField]
		private Text maxLvText;

		public TooltipPlayerExp()
		{
		}

		public void Setup()
		{
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			maxLvText.text = string.Format("{0}/{1}", status.exp.ToString(), status.nextExp.ToString());
		}
	}
}
