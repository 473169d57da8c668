/*
 * Shows the finished equipment after production: its icon, name, level badge and performance
 * figures, with sound effects and voice lines chosen from the level. OnViewDidLoad stores the
 * context, binds the close and retry buttons and runs Setup. OnViewDidAdd then raises
 * completeLoadEvent, which the confirmation popup uses to remove the animation popup underneath.
 * Each sound effect started in SetField is given SeCompEvent as its callback, and that callback
 * adds the quality animation for levels above 0. Close and retry both remove the popup, stop
 * common-channel effects and report the equipment through onCloseEvent or onConfirmEvent
 * respectively.
 */
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyCompletionPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public OnCloseEvent       onCloseEvent;
			public OnConfirmEvent     onConfirmEvent;
			public CompleteLoadEvent  completeLoadEvent;
			public Models.Equipments        equipment;
			public Models.Recipe            recipe;

		}

		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Button retryButton;
		[SerializeField]
		private EquipmentLevelIcon equipmentLevelIcon;
		[SerializeField]
		private Image            equipmentImage;
		[SerializeField]
		private Text             equipmentNameText;
		[SerializeField]
		private AttributeIcon    attributePrefab;
		[SerializeField]
		private GameObject       qualityParentObject;
		[SerializeField]
		private QualityLwf qualityPrefab;
		[SerializeField]
		private SmithyResultPerformanceField performanceField;

		public delegate void OnCloseEvent(Models.Equipments equipment);
		public delegate void OnConfirmEvent(Models.Equipments equipment);
		public delegate void CompleteLoadEvent();

		private QualityLwf qualityLwf;
		private AttributeIcon attributeIcon;
		private long[] attributeList;
		private Context context;
		private Models.Equipments equipment;
		private Models.Recipe recipe;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			equipment = context.equipment;
			recipe = context.recipe;

			//ボタンイベント
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

			retryButton.OnClickAsObservable().Subscribe(_ => OnRetryClick());

			Setup();
			yield break;
		}

		/// <summary>
		/// Runs after the view has been added, so the caller tears down the previous popup only
		/// once this one is in place.
		/// </summary>
		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			if (context.completeLoadEvent != null)
			{
				context.completeLoadEvent();
			}
		}

		public void Setup()
		{
			equipmentImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>
										(ImageHelper.GetEquipmentIconPath(equipment.iconId), 
										BundleCacheLevel.MIN, false);

			SetField();
		}

		private void SetField()
		{
			equipmentNameText.text = equipment.equipmentName;

			//子を全部削除
			GameObject parent = qualityParentObject;
			// Clears old children so only the quality animation that SeCompEvent adds stays under
			// this parent.
			foreach (Transform n in parent.transform)
			{
				Destroy(n.gameObject);
			}

			if (equipment.equipmentLevel <= 0)
			{
				equipmentLevelIcon.gameObject.SetActive(false);
				SingletonComponent<SoundService>.Instance.PlaySe("_10790001", SoundService.AudioSourceChannel.COMMON, SeCompEvent);
			}
			else
			{
				equipmentLevelIcon.gameObject.SetActive(true);
				// The maxLevel check comes before the level 1 check, so an item whose level and
				// maxLevel are both 1 takes this branch.
				if (equipment.equipmentLevel >= equipment.maxLevel)
				{
					equipmentLevelIcon.ChangeTexture(equipment.equipmentLevel.ToString());
					SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10130003);
					SingletonComponent<SoundService>.Instance.PlaySe("_10810001", SoundService.AudioSourceChannel.COMMON, SeCompEvent);
				}
				else if(equipment.equipmentLevel == 1)
				{
					equipmentLevelIcon.ChangeTexture(equipment.equipmentLevel.ToString());
					SingletonComponent<SoundService>.Instance.PlaySe("_10800001", SoundService.AudioSourceChannel.COMMON, SeCompEvent);
				}
				else
				{
					equipmentLevelIcon.ChangeTexture(equipment.equipmentLevel.ToString());
					// Levels 3 and 4 below the max each get their own voice line; level 2 and
					// other middle levels play only the effect.
					if (equipment.equipmentLevel == 3)
					{
						SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10130001);
					}
					else if(equipment.equipmentLevel == 4)
					{
						SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10130002);
					}
					SingletonComponent<SoundService>.Instance.PlaySe("_10800001", SoundService.AudioSourceChannel.COMMON, SeCompEvent);
				}
			}

			// Retry stays enabled only if every material still covers another craft. The owned
			// counts were already reduced by the confirmation popup, so owned 3 with quantity 2
			// leaves 1 and keeps retry enabled, while owned 1 gives -1 and disables it. This code
			// only ever disables the button.
			foreach (var need in recipe.needMaterials)
			{
				var remain = need.owned - need.quantity;
				if (remain < 0)
				{
					retryButton.interactable = false;

					break;
				}
			}

			performanceField.Setup(equipment);
		}

		private void OnCloseClick()
		{
			RemoveSelf();
			SingletonComponent<SoundService>.Instance.StopSe(SoundService.AudioSourceChannel.COMMON);
			if (context.onCloseEvent == null) return;

			context.onCloseEvent(equipment);
		}

		private void OnRetryClick()
		{
			RemoveSelf();
			SingletonComponent<SoundService>.Instance.StopSe(SoundService.AudioSourceChannel.COMMON);
			if (context.onConfirmEvent == null) return;

			context.onConfirmEvent(equipment);
		}

		private void OnLoadLwfPlayer(Movie movieObj)
		{
		}

		private void SeCompEvent()
		{
			// Unity's overloaded equality treats a destroyed component as null, so a sound
			// callback that arrives after the popup closed exits here.
			if (this == null)
				return;

			if(equipment.equipmentLevel <= 0)
				return;
			SingletonComponent<SoundService>.Instance.PlaySe("_10350001", SoundService.AudioSourceChannel.COMMON, null);

			qualityLwf = Instantiate(qualityPrefab);
			qualityLwf.transform.SetParent(qualityParentObject.transform, false);

			// Uses the same order as SetField: the max check comes first, then level 1 picks "1"
			// and other levels pick "2".
			if (equipment.equipmentLevel >= equipment.maxLevel)
			{
				qualityLwf.ChangeAnimation("3", OnLoadLwfPlayer);
			}
			else if (equipment.equipmentLevel == 1)
			{
				qualityLwf.ChangeAnimation("1", OnLoadLwfPlayer);
			}
			else
			{
				qualityLwf.ChangeAnimation("2", OnLoadLwfPlayer);
			}
		}
	}
}
