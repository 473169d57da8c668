/*
 * One row of the strategy list, showing name, required points and a category icon. Clicks report
 * the strategy, the row's list index and whether the row was selected at click time. The owner
 * decides selection and calls SetSelectCard or SetUnselectCard, which set isClickButton and show
 * or hide the highlight image with the matching sprite. Pointer enter and exit reuse the same
 * image as a hover highlight, ignored while selected. OnPointerUp also clears the hover, but only
 * when the config reports IsSP true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class StrategyListButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		// クリックイベント
		public event Action<Quavibex.Models.Strategy, int ,bool> onClickStrategyEvent = null;
		
		[SerializeField] private Button strategyButton;
		[SerializeField] private Text strategyNameText;
		[SerializeField] private Text needStrategyPoint;
		[SerializeField] private GameObject strategyIconObject;
		[SerializeField] private StrategyAttributeIcon strategyIconPrefab;
		[SerializeField] private Image imageObject;

		[SerializeField] private Sprite onSprite;
		[SerializeField] private Sprite selectSprite;
		
		bool isClickButton;
		bool isOverButton;

		int index;
		public Quavibex.Models.Strategy strategy;

		private void Start()
		{
			isClickButton = false;
			isOverButton = false;

			strategyButton.OnClickAsObservable().Subscribe(_ => OnStrategyClick());
		}

		// 設定
		public void Setup( Quavibex.Models.Strategy strategy )
		{
			//ゲームステータスにおける名称
			this.strategy = strategy;
			strategyNameText.text = this.strategy.strategyName;
			needStrategyPoint.text = this.strategy.needPoint.ToString();

			// A fresh icon instance is created per Setup call and parented with worldPositionStays
			// false, so it keeps its local layout under the icon holder.
			StrategyAttributeIcon attributeIconTemp = Instantiate(strategyIconPrefab);
			attributeIconTemp.transform.SetParent(strategyIconObject.transform, false);
			attributeIconTemp.ChangeTexture(strategy.strategyCategory.ToString());

		}

		public void SetIndex( int index )
		{
			// The index is the row's position in the owner's unfiltered button list and is echoed
			// back on every click.
			this.index = index;
		}

		// 現在の戦術。
		public Quavibex.Models.Strategy GetStrategy()
		{
			return strategy;
		}

		public bool CheckCommandId(string strategyId)
		{
			return strategy.strategyId == strategyId;
		}

		public void SetSelectCard()
		{
			isClickButton = true;

			imageObject.gameObject.SetActive(true);
			imageObject.sprite = selectSprite;
		}

		public void SetUnselectCard()
		{
			isClickButton = false;

			imageObject.gameObject.SetActive(false);
			imageObject.sprite = onSprite;
		}

		//------------------------------
		// イベント処理

		private void OnStrategyClick()
		{
			if (onClickStrategyEvent == null)
			{
				return;
			}
			// isClickButton is the state before the click; the owner treats true as a request to
			// deselect.
			onClickStrategyEvent(strategy, index, isClickButton);
		}
		
		public void OnPointerEnter(PointerEventData eventData)
		{
			// A selected row keeps its select sprite, so hover must not toggle the image.
			if (isClickButton == true)
			{
				return;
			}

			// isOverButton stops repeated enter events from re-showing the image.
			if (isOverButton == true)
			{
				return;
			}
			imageObject.gameObject.SetActive(true);

			isOverButton = true;
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			if (isClickButton == true)
			{
				return;
			}

			// Exit only hides the image if enter actually showed it.
			if (isOverButton == false)
			{
				return;
			}
			imageObject.gameObject.SetActive(false);
			
			isOverButton = false;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// On touch the pointer never exits, so the hover highlight is cleared on release
			// instead, only in SP mode.
			if (ConfigService.Instance.General.IsSP() == false)
			{
				return;
			}

			if (isClickButton == true)
			{
				return;
			}

			if (isOverButton == false)
			{
				return;
			}
			imageObject.gameObject.SetActive(false);

			isOverButton = false;
		}
	}
}
