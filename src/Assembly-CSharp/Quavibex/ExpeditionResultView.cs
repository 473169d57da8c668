/*
 * Builds the expedition result screen from the ExpeditionFinish in the view context. It fills the
 * title and experience texts. The items pager gets one icon per nonzero prize resource and per
 * item prize, and the bonus pager gets one per nonzero bonus resource; both are padded with empty
 * cells to a full page. A sound effect and an animation are then chosen by resultId. The bottom
 * next button opens a result deck modal, whose close removes this view and whose deck-select start
 * forwards to the context's onCloseEvent.
 */
using static Quavibex.Models.ExpeditionFinish;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class ExpeditionResultView : ViewBase
	{
		public delegate void OnCloseEvent(QuestResultDeckView view, Quavibex.Models.ExpeditionFinish finish);

		public class Context : ViewContext
		{
			public ExpeditionResultView.OnCloseEvent onCloseEvent;

			public Quavibex.Models.ExpeditionFinish expeditionFinish;
		}

		[SerializeField]
		private Text userExpText;

		[SerializeField]
		private Text cardExpText;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private ExpeditionResultItemIcon resultItemPrefab;

		[SerializeField]
		private ExpeditionResultLwf resultLwf;

		[SerializeField]
		private QuestResultItemTooltip boxesTooltip;

		[SerializeField]
		private ScrollPager items;

		[SerializeField]
		private ScrollPager bonuss;

		[SerializeField]
		private GameObject emptyPrefab;

		[SerializeField]
		private UnityEngine.UI.Button nextButton;

		[SerializeField]
		private UnityEngine.UI.Button nextBottomButton;

		private Quavibex.Models.ExpeditionFinish expeditionFinish;

		private ExpeditionResultView.Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Setup below reads everything from this context's expeditionFinish, so the context
			// must be an ExpeditionResultView.Context.
			this.context = (viewLoadEvent.Context as ExpeditionResultView.Context);
			this.expeditionFinish = this.context.expeditionFinish;

			this.Setup();
			
			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[]
			{
				"_10840001",
				"_10850001"
			});

			this.nextBottomButton.gameObject.SetActive(true);
			// Only the bottom button gets a click handler. Turning off raycasts on nextButton's
			// image stops it from taking pointer hits.
			this.nextButton.image.raycastTarget = false;
			this.nextBottomButton.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				// Each click adds a new modal view.
				this.OnClickNextButton();
			});
			yield break;
		}

		private void OnClickNextButton()
		{
			QuestResultDeckView.Context context = new QuestResultDeckView.Context();
			context.expeditionFinishInfo = expeditionFinish;
			context.eWindowType = QuestResultDeckView.WindowType.Expedition;
			// OnResultDeckCloseClick removes this view. StartDeckSelectWindow hands the modal and
			// the finish data to the caller's onCloseEvent.
			context.onCloseEvent += OnResultDeckCloseClick;
			context.startDeckSelectEvent += StartDeckSelectWindow;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
		}

		public void Setup()
		{
			this.titleText.text = this.expeditionFinish.expeditionName;
			this.userExpText.text = this.expeditionFinish.playerExp.ToString();
			this.cardExpText.text = this.expeditionFinish.cardExp.ToString();
			ExpeditionResultItemIcon resultItemIcon = null;
			// Prize resources and item prizes share this content, in the order resources 1 to 4
			// and then prizes in list order.
			Transform targetTransform = this.items.Content.transform;
			// A zero amount gets no cell. For example, amounts (100, 0, 5, 0) produce two cells,
			// of types 1 and 3.
			if (this.expeditionFinish.prizeResource.resource1 != 0L)
			{
				this.CreateResource(targetTransform, 1, this.expeditionFinish.prizeResource.resource1, false);
			}
			if (this.expeditionFinish.prizeResource.resource2 != 0L)
			{
				this.CreateResource(targetTransform, 2, this.expeditionFinish.prizeResource.resource2, false);
			}
			if (this.expeditionFinish.prizeResource.resource3 != 0L)
			{
				this.CreateResource(targetTransform, 3, this.expeditionFinish.prizeResource.resource3, false);
			}
			if (this.expeditionFinish.prizeResource.resource4 != 0L)
			{
				this.CreateResource(targetTransform, 4, this.expeditionFinish.prizeResource.resource4, false);
			}
			if (this.expeditionFinish.getPrizes != null)
			{
				for (int i = 0; i < this.expeditionFinish.getPrizes.Count; i++)
				{
					resultItemIcon = this.CreatePrize(targetTransform);
					// childCount - 1 is the position of the cell just added.
					resultItemIcon.Setup(this.expeditionFinish.getPrizes[i], targetTransform.childCount - 1);
					resultItemIcon.SetOnMouseEvent(new Action<ExpeditionResultItemIcon>(this.OnItemMouseEvent));
					resultItemIcon.SetOffMouseEvent(new Action(this.OffItemMouseEvent));
				}
			}

			// Pads with empty cells until a page is full. With 3 cells and OnePageShowNum 8, five
			// empties are added; when the cells already fill a page, none are added.
			for (int j = targetTransform.childCount; j < this.items.OnePageShowNum; j++)
			{
				GameObject empty = UnityEngine.Object.Instantiate<GameObject>(this.emptyPrefab);
				empty.transform.SetParent(targetTransform, false);
			}

			// Bonus resources follow the same rules in the second pager. Item prizes appear only
			// in the first.
			targetTransform = this.bonuss.Content.transform;
			if (this.expeditionFinish.bonusResource.resource1 != 0L)
			{
				this.CreateResource(targetTransform, 1, this.expeditionFinish.bonusResource.resource1, true);
			}
			if (this.expeditionFinish.bonusResource.resource2 != 0L)
			{
				this.CreateResource(targetTransform, 2, this.expeditionFinish.bonusResource.resource2, true);
			}
			if (this.expeditionFinish.bonusResource.resource3 != 0L)
			{
				this.CreateResource(targetTransform, 3, this.expeditionFinish.bonusResource.resource3, true);
			}
			if (this.expeditionFinish.bonusResource.resource4 != 0L)
			{
				this.CreateResource(targetTransform, 4, this.expeditionFinish.bonusResource.resource4, true);
			}


			for (int k = targetTransform.childCount; k < this.bonuss.OnePageShowNum; k++)
			{
				GameObject empty2 = UnityEngine.Object.Instantiate<GameObject>(this.emptyPrefab);
				empty2.transform.SetParent(targetTransform, false);

			}

			// resultId picks one of three sound effects. Any other value plays none but still
			// reaches the animation below.
			switch (expeditionFinish.resultId)
			{
				case 1:
					SingletonComponent<SoundService>.Instance.PlaySe("_10020001", SoundService.AudioSourceChannel.COMMON, null);
					break;
				case 2:
					SingletonComponent<SoundService>.Instance.PlaySe("_10030001", SoundService.AudioSourceChannel.COMMON, null);
					break;
				case 3:
					SingletonComponent<SoundService>.Instance.PlaySe("_10040001", SoundService.AudioSourceChannel.COMMON, null);
					break;				
			}	

			// The animation name is resultId as text, e.g. "2".
			this.resultLwf.ChangeAnimation(this.expeditionFinish.resultId.ToString(), null);
			

		}

		private ExpeditionResultItemIcon CreatePrize(Transform parent)
		{
			// The copy is activated and attached without keeping its world position, so the
			// parent's layout places it.
			ExpeditionResultItemIcon resultItemIcon = UnityEngine.Object.Instantiate<ExpeditionResultItemIcon>(this.resultItemPrefab);
			resultItemIcon.gameObject.SetActive(true);
			resultItemIcon.transform.SetParent(parent, false);
			return resultItemIcon;
		}

		/// <summary>
		/// Both branches run the same steps, so bonus and prize resource cells behave alike.
		/// </summary>
		private ExpeditionResultItemIcon CreateResource(Transform parent, int resourceType, long quantity, bool isSpecial = false)
		{
			ExpeditionResultItemIcon resultItemIcon = CreatePrize(parent);
			if(isSpecial)
			{
				resultItemIcon.Setup(resourceType, quantity, parent.childCount - 1);
				resultItemIcon.SetOnMouseEvent(new Action<ExpeditionResultItemIcon>(this.OnItemMouseEvent));
				resultItemIcon.SetOffMouseEvent(new Action(this.OffItemMouseEvent));
			}
			else
			{
				resultItemIcon.Setup(resourceType, quantity, parent.childCount - 1);
				resultItemIcon.SetOnMouseEvent(new Action<ExpeditionResultItemIcon>(this.OnItemMouseEvent));
				resultItemIcon.SetOffMouseEvent(new Action(this.OffItemMouseEvent));
			}
			return resultItemIcon;
		}

		private void OnItemMouseEvent(ExpeditionResultItemIcon icon)
		{
			this.boxesTooltip.gameObject.SetActive(true);
			this.boxesTooltip.SetItem(icon.GetItemName());
			this.boxesTooltip.gameObject.transform.localPosition = Vector3.zero;
			Vector3 pos = icon.gameObject.transform.position;
			// The tooltip is placed 50 units above the hovered icon in world space.
			this.boxesTooltip.gameObject.transform.position = new Vector3(pos.x, pos.y + 50f, pos.z);
		}

		private void OffItemMouseEvent()
		{
			this.boxesTooltip.gameObject.SetActive(false);
		}

		private void OnResultDeckCloseClick()
		{
			RemoveSelf();
		}

		/// <summary>
		/// Public so the deck modal's event can call it. It does nothing if the caller gave no
		/// onCloseEvent.
		/// </summary>
		public void StartDeckSelectWindow(QuestResultDeckView view)
		{
			if (this.context.onCloseEvent != null) {
				this.context.onCloseEvent(view, this.expeditionFinish);
			}
		}
	}
}
