/*
 * Shows a modal with a figurine's name, description and icon, all taken from the view context when
 * the view loads. The close button removes the view and then calls the context's close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using System;
using System.Collections;

namespace Quavibex
{
	public class WorshipDetailPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public Figurine figurine;

			public Action onCloseEvent = delegate
			{
			};
		}

		public Action onCloseEvent;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Text itemNameText;

		[SerializeField]
		private Text itemDetailText;

		[SerializeField]
		private Image itemImage;

		[SerializeField]
		private CategoryIcon categoryIconPrefab;

		[SerializeField]
		private GameObject categoryIconObject;

		private Figurine figurine;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			figurine = context.figurine;
			onCloseEvent = context.onCloseEvent;
			closeButton.OnClickAsObservable().Subscribe(delegate
			{
				OnCloseClick();
			});
			Setup();
			yield break;
		}

		public void Setup()
		{
			itemNameText.text = figurine.figurineName;
			itemDetailText.text = figurine.description;
			// long.Parse throws if iconId is not a whole number, so a bad icon id stops Setup
			// before the sprite is set.
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(figurine.iconId)), BundleCacheLevel.MIN, false);
		}

		private void OnCloseClick()
		{
			RemoveSelf();
			context.onCloseEvent();
		}
	}
}
