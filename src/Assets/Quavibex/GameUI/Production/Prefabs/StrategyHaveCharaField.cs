/*
 * Panel showing how many card expansions have been used out of the maximum, along with the user's
 * current card capacity. It enables its add button only while expansions remain and forwards
 * clicks to onClickEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class StrategyHaveCharaField : MonoBehaviour
	{
		// クリックイベント
		public event Action onClickEvent = null;

		[SerializeField] private Button addButton;
		[SerializeField] private Text haveNumText;
		[SerializeField] private Text CardCountText;

		Quavibex.Models.FacilityBuilding info;

		//-----------------------------
		// 初期化処理

		void Start()
		{
			addButton.OnClickAsObservable().Subscribe(_ => OnClick());
		}

		//-----------------------------
		// 外部から呼ばれる処理

		public void Setup(Quavibex.Models.FacilityBuilding info)
		{
			this.info = info;

			haveNumText.text = string.Format("{0}/{1}", this.info.strategyData.nowExpandedCardTimes.ToString(), this.info.strategyData.maxExpandableCardTimes.ToString());
			// The capacity is read from UserService when Setup runs and stays unchanged until
			// Setup is called again.
			CardCountText.text = SingletonComponent<UserService>.Instance.status.maxCardCount.ToString();

			// For example, now 2 and max 3 enables the button, while 3 of 3 disables it.
			addButton.interactable = this.info.strategyData.maxExpandableCardTimes > this.info.strategyData.nowExpandedCardTimes ? true : false;
		}

		// クリックされた時
		void OnClick()
		{
			if (onClickEvent == null)
			{
				return;
			}

			onClickEvent();
		}

	}
	
}
