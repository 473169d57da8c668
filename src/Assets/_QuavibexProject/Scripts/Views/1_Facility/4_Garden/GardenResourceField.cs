/*
 * One resource stepper. The amount to spend moves in steps of 50 between 50 and 300, using buttons
 * for down, up, reset to the minimum and jump to the maximum. Every change runs SetResource, which
 * shows the amount, turns it red when it exceeds the balance given to Setup, and through
 * SetButtonState disables the buttons that would leave the range. Down, up and limit clicks also
 * raise onClickEvent so the owning field can re-check its start button. While no seed is selected,
 * the field shows "-" and all four buttons are off.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class GardenResourceField : MonoBehaviour 
	{
		#region Public クラス定義

		#endregion

		#region Public メンバ変数

		public event System.Action onClickEvent;

		#endregion

		#region Private メンバ変数

		[SerializeField] private Button downButton;
		[SerializeField] private Button upButton;
		[SerializeField] private Button initButton;
		[SerializeField] private Button limitButton;

		[SerializeField] private Text useResourceCountText;

		// ボタンの押下を判定に使う
		private static class Constants{
			/// <summary>
			/// Amounts move by CountResourceSet between CountResourceMin and CountResourceMax, so
			/// five up clicks take 50 to 300.
			/// </summary>
			public const int CountResourceDef = 50;
			public const int CountResourceMax = 300;
			public const int CountResourceMin = 50;
			public const int CountResourceSet = 50;
		}
		private bool isDefault;	// 最小値を使っている場合はtrue
		private bool isResource;	// 栽培できるか確認
		/// <summary>
		/// Amount the player chooses to spend. It starts at the minimum in Awake and keeps its
		/// value when the seed is deselected and selected again.
		/// </summary>
		private long useResourceCount;
		/// <summary>
		/// The user's stock of this resource as passed to Setup. It is compared against the amount
		/// but never changed here.
		/// </summary>
		private long userResource;
		private bool isSelect;

		#endregion

		#region MonoBehaviour 関数

		private void Awake()
		{
			isSelect = false;

			// Starting at the minimum means the first SetResource disables down and reset.
			useResourceCount = Constants.CountResourceMin;

			downButton.OnClickAsObservable().Subscribe(_ => {
				OnDownClick();
			});
			upButton.OnClickAsObservable().Subscribe(_ => {
				OnUpClick();
			});
			initButton.OnClickAsObservable().Subscribe(_ => {
				OnInitClick();
			});
			limitButton.OnClickAsObservable().Subscribe(_ => {
				OnLimitClick();
			});
		}
			
		#endregion

		#region Public メソッド

		/// <summary>
		/// イニシャライズを行います
		/// </summary>
		public void Setup(long userResource)
		{
			this.userResource = userResource;
			SetResource();
		}

		/// <summary>
		/// 種を選択しているか
		/// </summary>
		/// <param name="isSelect">If set to <c>true</c> is select.</param>
		public void SetSelectSeed(bool isSelect)
		{
			this.isSelect = isSelect;
			// Deselecting only changes the display: useResourceCount and isResource keep their
			// values, so GetResourceCount still returns the last amount.
			if(this.isSelect){
				SetResource();
			}else{
				useResourceCountText.color = Color.white;
				useResourceCountText.text = "-";
				downButton.interactable = false;
				initButton.interactable = false;
				upButton.interactable = false;
				limitButton.interactable = false;
			}
		}

		/// <summary>
		/// 設定した資源が足りているか否か
		/// </summary>
		public void SetResource()
		{
			// 使用する資源の数を設定する
			useResourceCountText.text = this.useResourceCount.ToString();
			// For example, a stock of 120 with an amount of 150 shows red and CheckResource
			// returns false, while a stock of 150 with 150 counts as enough.
			if (this.userResource >= this.useResourceCount)
			{   // 充分に残っていれば白字で表示する
				useResourceCountText.color = Color.white;
				isResource = true;
			}else{	// 足りていなければ赤字で表示する
				useResourceCountText.color = Color.red;
				isResource = false;
			}

			// ボタンの表示を調整する
			SetButtonState();
		}

		/// <summary>
		/// 状態を初期化する
		/// </summary>
		public void ResetResource()
		{
			useResourceCount = Constants.CountResourceMin;
			SetResource();
		}

		/// <summary>
		/// この項目が初期状態かを確認する
		/// </summary>
		/// <returns><c>true</c>, if default was checked, <c>false</c> otherwise.</returns>
		public bool CheckDefault(){
			return isDefault;
		}

		/// <summary>
		/// 栽培できるか確認する
		/// </summary>
		/// <returns><c>true</c>, if resource was checked, <c>false</c> otherwise.</returns>
		public bool CheckResource(){
			return isResource;
		}

		/// <summary>
		/// 使用する資源の量を取得する
		/// </summary>
		/// <returns>The resource count.</returns>
		public long GetResourceCount(){
			return useResourceCount;
		}
		#endregion
		
		#region Private メソッド

		/// <summary>
		/// ボタンの表示を調整する
		/// </summary>
		public void SetButtonState(){
			// Buttons are disabled at the range ends, so from 300 the up and limit buttons turn
			// off, and from 50 the down and reset buttons do.
			if(this.useResourceCount <= Constants.CountResourceMin){
				downButton.interactable = false;
				initButton.interactable = false;
				isDefault = true;
			}else{
				downButton.interactable = true;
				initButton.interactable = true;
				isDefault = false;
			}
			if(this.useResourceCount >= Constants.CountResourceMax){
				upButton.interactable = false;
				limitButton.interactable = false;
			}else{
				upButton.interactable = true;
				limitButton.interactable = true;
			}
		}


		/// <summary>
		/// ダウンボタンをクリックした時の処理です
		/// </summary>
		private void OnDownClick()
		{
			// Down is disabled at the minimum, so clicking it cannot take the amount below 50.
			this.useResourceCount -= Constants.CountResourceSet;
			SetResource();
			if(onClickEvent != null){
				onClickEvent();
			}
		}

		/// <summary>
		/// アップボタンをクリックした時の処理です
		/// </summary>
		private void OnUpClick()
		{
			this.useResourceCount += Constants.CountResourceSet;
			SetResource();
			if(onClickEvent != null){
				onClickEvent();
			}
		}

		/// <summary>
		/// 初期化ボタンをクリックした時の処理です
		/// </summary>
		private void OnInitClick()
		{
			// Unlike the down, up and limit handlers, this one raises no onClickEvent.
			this.useResourceCount = Constants.CountResourceMin;
			SetResource();
		}

		/// <summary>
		/// 上限ボタンをクリックした時の処理です
		/// </summary>
		private void OnLimitClick()
		{
			// Jumps straight to 300 whatever the stock is; SetResource then shows it red if the
			// stock is smaller.
			this.useResourceCount = Constants.CountResourceMax;
			SetResource();
			if(onClickEvent != null){
				onClickEvent();
			}
		}

		#endregion
	}
}
