/*
 * One seed slot in the garden seed list. Setup shows the seed's quantity and icon, and a click
 * reports the seed, its list index and its current selected flag through onClickSeedEvent. The
 * selection display is driven from outside through SetSelectButton and SetUnselectButton, which
 * also set the flag the next click reports. Pointer enter and exit toggle a hover image and call
 * single handlers set by the list, which show and hide a tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
	public class GardenSeedButton : MonoBehaviour, IEventSystemHandler , IPointerEnterHandler, IPointerExitHandler {

		#region インスペクター設定項目

		[SerializeField] private Button seedButton;
		[SerializeField] private Image seedImage;
		[SerializeField] private Text seedCounText;
		[SerializeField] private GameObject selectImage;
		[SerializeField] private GameObject mouseOverImage;
		#endregion

		#region public 変数

		/// <summary>
		/// Public so that the list's hover handler can read it directly when filling the tooltip.
		/// </summary>
		public Quavibex.Models.FacilityGarden.Seed seed;

		public event System.Action<Quavibex.Models.FacilityGarden.Seed, int, bool>	onClickSeedEvent;
		#endregion

		#region private 変数
		private bool selectFlag = false;	// 選択されているかのフラグ
		private int selectCardIndex;	// 選択されたカードのインデックス
		private bool isOverButton = false;	// マウスオーバーされているかのフラグ
		private bool isSelect = false;	// 選択されているか
		/// <summary>
		/// Position in the owning list, echoed back on click so the list can address this button.
		/// </summary>
		private int index = 0;	// 種番号
	   
		#endregion
		#region アクションメソッド

		/// <summary>
		/// Each handler is set through a setter that replaces the previous one rather than adding
		/// to it.
		/// </summary>
		private event Action<GardenSeedButton> m_eventMouseOver;
		private event Action m_eventMouseOut;
		#endregion
		#region MonoBehaviour関数

		private void Awake()
		{
			isOverButton = false;
			isSelect = false;
			selectFlag = false;
			seedButton.OnClickAsObservable().Subscribe(_ => {
				OnCommandClick();
			});
		}

		#endregion

		#region public 関数

		/// <summary>
		/// 種ボタンの初期化
		/// </summary>
		/// <param name="seed">Seed.</param>
		public void Setup(Quavibex.Models.FacilityGarden.Seed seed)
		{	
			this.seed = seed;

			// Needs a non-null seed with a numeric iconId, because long.Parse throws on anything
			// else.
			seedCounText.text = this.seed.quantity.ToString();
			seedImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.seed.iconId)));
		}

		/// <summary>
		/// seedButtonList内での種の順番を保持する
		/// </summary>
		/// <param name="index">Index.</param>
		public void SetIndex(int index)
		{
			this.index = index;
		}

		/// <summary>
		/// 種の情報を返す
		/// </summary>
		/// <returns>The seed.</returns>
		public Quavibex.Models.FacilityGarden.Seed GetSeed()
		{
			return this.seed;
		}

		/// <summary>
		/// アイテムの種別を確認する
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		public bool CheckItemId(string itemId){
			// Compares the string values, as == does for C# strings.
			return (this.seed.itemId == itemId);
		}

		/// <summary>
		/// 選択したときの表示を切り替え
		/// </summary>
		public void SetSelectButton()
		{
			// Sets the flag that the next click reports, so clicking an already selected button
			// sends true.
			selectFlag = true;
			selectImage.SetActive(true);
			isOverButton = false;
		}

		/// <summary>
		/// ボタンを有効にする
		/// </summary>
		public void SetActivity()
		{
			this.seedButton.interactable = true;
		}

		/// <summary>
		/// ボタンを無効にする
		/// </summary>
		public void SetInactive()
		{
			this.seedButton.interactable = false;
		}

		/// <summary>
		/// 選択を解除する
		/// </summary>
		public void SetUnselectButton()
		{
			// Also resets the button image tint to white, which SetSelectButton leaves alone.
			this.selectFlag = false;
			this.seedButton.image.color = Color.white;
			this.selectImage.SetActive(false);
			isOverButton = false;
		}

		/// <summary>
		/// マウスオーバー時に実行するイベントを設定する
		/// </summary>
		/// <param name="eventMouseOver">Event mouse over.</param>
		public void SetEventMouseOver(Action<GardenSeedButton> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}

		/// <summary>
		/// マウスアウト時に実行するイベントを設定する
		/// </summary>
		/// <param name="eventMouseOut">Event mouse out.</param>
		public void SetEventMouseOut(Action eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}
		#endregion

		#region private 関数

		/// <summary>
		/// コマンドがクリックされたときの処理設定
		/// </summary>
		private void OnCommandClick()
		{
			if (onClickSeedEvent != null)
			{
				// selectFlag is the state from before this click; the button does not toggle it
				// and leaves that to whoever handles the event.
				onClickSeedEvent(this.seed, this.index, selectFlag);
			}
		}
		#endregion
		#region アクションメソッド

		/// <summary>
		/// マウスが乗ったときのイベントメソッド
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerEnter(PointerEventData eventData)
		{
			// The hover handler runs before the hover image is shown, on every enter, whatever the
			// selection state.
			if (m_eventMouseOver != null)
			{
				m_eventMouseOver(this);
			}
			mouseOverImage.SetActive(true);

			if(this.isSelect == true){
				return;
			}
			// isOverButton filters out repeated enter events; SetSelectButton and
			// SetUnselectButton also clear it.
			if(this.isOverButton == true){
				return;
			}
			this.isOverButton = true;
		}

		/// <summary>
		/// マウスが外れた時のイベントメソッド
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerExit(PointerEventData eventData)
		{
			if (m_eventMouseOut != null)
			{
				m_eventMouseOut();
			}
			mouseOverImage.SetActive(false);

			if(this.isSelect == true){
				return;
			}
			if(this.isOverButton == false){
				return;
			}
			this.isOverButton = false;
		}

		#endregion

	}
}
