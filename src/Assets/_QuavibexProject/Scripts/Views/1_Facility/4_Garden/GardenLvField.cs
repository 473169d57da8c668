/*
 * Shows a facility's current and maximum level, plus a level-up button whose tooltip type follows
 * the facility state. The button's close callback is relayed as onClickLvUpEvent. Setup may be
 * called again with fresh data, while null input keeps the previous display.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
	public class GardenLvField : MonoBehaviour
	{
		#region Public クラス定義

		#endregion

		#region Public メンバ変数

		#endregion

		#region Private メンバ変数

		[SerializeField] private FacilityLevelButton lvUpButton;

		[SerializeField] private Text nowLvText;
		[SerializeField] private Text maxLvText;
		[SerializeField] private Text appendText;

		private Quavibex.Models.FacilityBuilding info;
		public event System.Action onClickLvUpEvent;

		#endregion

		#region Unity標準メソッド

		private void Start()
		{
			// The level button's onClickClose callback, not a plain button click, is what raises
			// onClickLvUpEvent.
			lvUpButton.onClickClose += OnClick;
		}
		#endregion

		#region Public メソッド

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup( Quavibex.Models.FacilityBuilding info )
		{
			if (info == null)
				return;
			
			this.info = info;

			if( this.info.current != null )
			{
				nowLvText.text = this.info.current.level.ToString();
				maxLvText.text = this.info.current.maxLevel.ToString();
				
				if (this.info.current.state != null)
				{
					var btnType = FacilityLevelButton.LevelButtonType.Normal;
					// State is stored as a string and parsed as an integer, so a non-numeric
					// string makes int.Parse throw. The limit state is checked before the
					// max-level test, so a facility at max level in that state still gets the
					// Oniwaban type.
					if (int.Parse(this.info.current.state) == (int)FacilityStateType.Limit)
					{
						btnType = FacilityLevelButton.LevelButtonType.Oniwaban;
					}
					else if (this.info.current.level >= this.info.current.maxLevel)
					{
						btnType = FacilityLevelButton.LevelButtonType.Max;
					}

					lvUpButton.SetToolTip(btnType);
				}
			}

			// The level-up description is shown only when a next level exists; otherwise
			// appendText keeps whatever it held before.
			if( this.info.next != null && this.info.current != null )
			{
				appendText.text = this.info.current.descriptionLvup;
			}
		}

		#endregion
		
		#region Private メソッド

		private void OnClick()
		{
			if( onClickLvUpEvent != null )
				onClickLvUpEvent();
		}

		#endregion

	}
}
