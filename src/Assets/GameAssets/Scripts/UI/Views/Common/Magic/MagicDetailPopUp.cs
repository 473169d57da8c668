/*
 * Shows the player's paid and free magic counts, read from UserService, and shows only the panel
 * matching the current service platform. Closing removes the view and then calls the optional
 * close callback from the context.
 */
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MagicDetailPopUp : ViewBase
	{
		public delegate void OnCloseEvent();

		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
		}

		/// <summary>
		/// Inspector pairing of a platform with the panel shown for it.
		/// </summary>
		[System.Serializable]
		private struct PlatformDispPair
		{
			public Types.ServicePlatform platform;

			public GameObject disp;
		}

		[SerializeField]
		private Text titlePayMagicCountText;

		[SerializeField]
		private Text titlefreeMagicCountText;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private PlatformDispPair[] platformDisps;

		private UserResource userResource;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			userResource = SingletonComponent<UserService>.Instance.resource;
			closeButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => {
				OnCloseButton();
			});
			Setup();
			yield break;
		}

		private void Setup()
		{
			// The resource is read again here, so the counts reflect the UserService value at the
			// time Setup runs.
			userResource = SingletonComponent<UserService>.Instance.resource;
			titlePayMagicCountText.text = userResource.pay + "個";
			titlefreeMagicCountText.text = userResource.free + "個";
			Types.ServicePlatform servicePlatform = Types.ServicePlatform.DMM;
			// This assignment replaces DMM, so the GOOGLEPLAY panel is the one compared against.
			servicePlatform = Types.ServicePlatform.GOOGLEPLAY;
			PlatformDispPair[] array = platformDisps;
			// Each panel is active only when its platform matches, so the other panels are turned
			// off.
			foreach (PlatformDispPair platformDispPair in array)
			{
				platformDispPair.disp.SetActive(platformDispPair.platform == servicePlatform);
			}
		}

		private void OnCloseButton()
		{
			RemoveSelf();
			if (context.onCloseEvent != null)
			{
				context.onCloseEvent();
			}
		}
	}
}
