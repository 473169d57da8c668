/*
 * Shows the result of engraving a piece of equipment: it plays an effect, loads the equipment
 * icon, and fills the name, level badge and rune field. OnViewDidLoad stores the context, binds
 * the close button and calls Setup, which loads the icon before SetField fills the text fields.
 * Closing removes the popup and then raises onCloseEvent when one is set.
 */
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyEngraveCompletionPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public Models.Equipments equipment;

		}

		private enum eRequestType
		{
			Produce,
		}

		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private EquipmentLevelIcon equipmentLevelIcon;
		[SerializeField]
		private Image            equiipmentImage;
		[SerializeField]
		private Text             equiipmentNameText;
		[SerializeField]
		private GameObject       attributeObject;
		[SerializeField]
		private AttributeIcon    attributePrefab;
		[SerializeField]
		private SmithyEngraveRuneField runeField;

		public delegate void OnCloseEvent();

		private AttributeIcon attributeIcon;
		private long[] attributeList;
		private Models.Equipments equipment;
		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			equipment = context.equipment;

			//ボタンイベント
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

			Setup();
			yield break;
		}

		public void Setup()
		{
			SingletonComponent<SoundService>.Instance.PlaySe("_10790001", SoundService.AudioSourceChannel.COMMON, null);

			equiipmentImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>
										(ImageHelper.GetEquipmentIconPath(equipment.iconId), 
										BundleCacheLevel.MIN, false);

			SetField();
		}

		private void SetField()
		{
			equiipmentNameText.text = equipment.equipmentName;
			// A level of 0 or below hides the level badge; otherwise the badge texture is the
			// level as text, e.g. level 3 uses "3".
			if (equipment.equipmentLevel <= 0)
			{
				equipmentLevelIcon.gameObject.SetActive(false);
			}
			else
			{
				equipmentLevelIcon.gameObject.SetActive(true);
				equipmentLevelIcon.ChangeTexture(equipment.equipmentLevel.ToString());
			}

			runeField.Setup(equipment);
		}

		protected void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null) return;

			context.onCloseEvent();
		}
	}
}
