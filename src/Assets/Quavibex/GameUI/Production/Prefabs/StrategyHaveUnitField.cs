/*
 * Panel showing how many deck expansions have been used out of the maximum, along with the user's
 * current deck maximum. It enables its up button only while expansions remain and forwards clicks
 * to onClickEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class StrategyHaveUnitField : MonoBehaviour
	{
		// クリックイベント
		public event Action onClickEvent = null;

		[SerializeField] private Button upButton;
		[SerializeField] private Text   releaseCountText;
		[SerializeField] private Text   DeckCountText;

		Quavibex.Models.FacilityBuilding info;

		//-----------------------------
		// 初期化処理

		void Awake()
		{
			// The click subscription is made once here, independent of how often Setup runs.
			upButton.OnClickAsObservable().Subscribe(_ => OnClick());
		}

		//-----------------------------
		// 外部から呼ばれる処理

		public void Setup(Quavibex.Models.FacilityBuilding info)
		{
			this.info = info;

			releaseCountText.text = string.Format("{0}/{1}", this.info.strategyData.nowExpandedDeckTimes.ToString(), this.info.strategyData.maxExpandableDeckTimes.ToString());
			// The deck maximum is read from UserService at Setup time, so it refreshes only when
			// Setup is called again.
			DeckCountText.text = SingletonComponent<UserService>.Instance.status.deckMax.ToString();

			// For example, now 1 and max 4 enables the button, while 4 of 4 disables it.
			upButton.interactable = this.info.strategyData.maxExpandableDeckTimes > this.info.strategyData.nowExpandedDeckTimes ? true : false;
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
