/*
 * Shows the facility level as "Lv. current/max" and its level-up description. It picks the tooltip
 * type of the level-up button and forwards that button's onClickClose to onClickLvUpEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class StrategyLvField : MonoBehaviour
	{
		// 御庭番状態
		private const int OniwabanState = 2;

		// Lvボタンに対するイベント
		public event Action onClickLvUpEvent = null;

		[SerializeField] private FacilityLevelButton lvUpButton;
		[SerializeField] private Text lvText;
		[SerializeField] private Text abilityText;

		Quavibex.Models.FacilityBuilding info;

		//-----------------------------
		// 初期化処理

		void Start()
		{
			lvUpButton.onClickClose += OnClick;
		}

		//-----------------------------
		// 外部から呼ばれる処理

		public void Setup(Quavibex.Models.FacilityBuilding info)
		{
			// A null info leaves the previous texts and the previous info in place.
			if (info == null)
			{
				return;
			}
			
			this.info = info;

			if( this.info.current != null )
			{
				lvText.text = string.Format("Lv. {0}/{1}", this.info.current.level.ToString(), this.info.current.maxLevel.ToString());
				
				// 施設情報のステータス
				if (this.info.current.state != null)
				{
					// レベルアップ状態を取得
					FacilityLevelButton.LevelButtonType type = FacilityLevelButton.LevelButtonType.Normal;
					// The state string is parsed as an integer, so a non-numeric state throws
					// here.
					if (int.Parse(this.info.current.state) == OniwabanState)
					{
						// A state matching the constant wins over the level check, so a maxed
						// facility in that state still gets the Oniwaban type.
						type = FacilityLevelButton.LevelButtonType.Oniwaban;
					}
					else if (this.info.current.level >= this.info.current.maxLevel)
					{
						// For example, level 5 of 5 in any other state gives Max; otherwise the
						// type stays Normal.
						type = FacilityLevelButton.LevelButtonType.Max;
					}

					// レベルアップボタンのツールチップを設定
					lvUpButton.SetToolTip(type);
				}
			}
			if( this.info.current != null )
			{
				abilityText.text = this.info.current.descriptionLvup;
			}
		}

		// クリックされた時
		void OnClick()
		{
			if (onClickLvUpEvent == null)
			{
				return;
			}

			onClickLvUpEvent();
		}

	}
	
}
