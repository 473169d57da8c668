/*
 * Fills the assigned EventBanner from the user status's fixed event banner, yielding until its
 * image load finishes.
 */
using UnityEngine;
using System.Collections;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
	public class EventFixBanner : MonoBehaviour
	{
		[SerializeField]
		private EventBanner eventBanner;

		public IEnumerator Setup()
		{
			yield return eventBanner.SetInfo(UserService.Instance.status.eventFixBanner);
		}
	}
}
