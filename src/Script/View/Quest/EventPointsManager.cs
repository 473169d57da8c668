/*
 * Shows only the first event point from the user status in the single EventPoint widget, and hides
 * the widget when the list is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	public class EventPointsManager : MonoBehaviour
	{
		[SerializeField]
		private EventPoint eventPoint;

		public void Setup()
		{
			UserStatus status = UserService.Instance.status;

			if (status.eventPointList.Count <= 0)
			{
				this.eventPoint.gameObject.SetActive(false);
				return;
			}else
			this.eventPoint.gameObject.SetActive(true);

			UserStatus.EventPoints point = status.eventPointList[0];

			this.eventPoint.Setup(point);
		}
	}
}
