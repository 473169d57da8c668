/*
 * Panel showing the facility's strategy point balance and the count of owned strategies over all
 * strategies. Its add button clicks are forwarded to onClickEvent. The click subscription is made
 * once in Start, and Setup can be called again to refresh the texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class StrategyDeckField : MonoBehaviour
	{
		// クリックイベント
		public event Action onClickEvent = null;

		[SerializeField] private Button strategyAddButton;
		[SerializeField] private Text strategyPoint;
		[SerializeField] private Text haveStrategyCount;

		Quavibex.Models.FacilityBuilding info;
		List<Quavibex.Models.Strategy> commands;
		List<Quavibex.Models.Strategy> haveCommands;

		//-----------------------------
		// 初期化処理

		void Start()
		{
			strategyAddButton.OnClickAsObservable().Subscribe(_ => OnClick());
		}

		//-----------------------------
		// 外部から呼ばれる処理

		public void Setup(Quavibex.Models.FacilityBuilding info, List<Quavibex.Models.Strategy> commands, List<Quavibex.Models.Strategy> haveCommands)
		{
			this.info = info;
			this.commands = commands;
			this.haveCommands = haveCommands;

			strategyPoint.text = this.info.strategyData.strategyPoint.ToString();
			// For example, 3 owned of 10 reads "3/10"; both lists must be non-null here.
			haveStrategyCount.text = string.Format("{0}/{1}", this.haveCommands.Count.ToString(), this.commands.Count.ToString());
		}

		// クリックされた時
		void OnClick()
		{
			// With no subscriber the click does nothing.
			if (onClickEvent == null)
			{
				return;
			}

			onClickEvent();
		}

	}
	
}
