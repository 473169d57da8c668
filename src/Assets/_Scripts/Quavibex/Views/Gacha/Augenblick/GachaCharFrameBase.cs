/*
 * Shows one card as a clickable tile in the pick list and forwards its pointer events to callbacks
 * set by its owner. SetData stores the card, sets the name and icon, then calls the SetUpSub hook
 * for subclass details. Each SetEvent call replaces the earlier handler, so a frame reports to one
 * owner. Marking a frame selected disables its button, and the pointer handlers return early in
 * that state, so a chosen frame stops sending hover events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// ガチャ結果の武将表示のベース
	/// </summary>
	public class GachaCharFrameBase : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] protected Image cardImage;
		[SerializeField] protected Button frameButton;
		[SerializeField] private VerticalText charNameText;
		[SerializeField] protected GameObject selectFrame;

		private event System.Action<Card> m_eventClick;		// クリック時
		private event System.Action<Card> m_eventMouseOver;	// マウス乗っかる時
		private event System.Action<Card> m_eventMouseOut;	// マウス外す時

		protected Card m_card;

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// Hidden until SetSelectFrameActive(true) marks this frame chosen.
			selectFrame.SetActive(false);

			frameButton.OnClickAsObservable().Subscribe(_ => {
				this.OnClickFrameButton();
			});

			// 二重になってたのでデーストロイ
			foreach (Transform child in charNameText.gameObject.transform)
			{
				// Clears whatever children the name text object starts with; Awake runs when the
				// frame is instantiated, before an owner can call SetData.
				Destroy (child.gameObject);
			}
		}

		public virtual void Initialized()
		{
		}
		/// <summary>
		/// データ設定
		/// </summary>
		public void SetData(Card card)
		{
			m_card = card;
			charNameText.SetInputText (m_card.cardName);
			cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconMPath(m_card.cardId), BundleCacheLevel.MIN, false);

			// Runs after m_card is stored, so overrides can read it.
			SetUpSub ();
		}

		public virtual void SetUpSub()
		{
		}

		/// <summary>
		/// カードデータ取得
		/// </summary>
		public Card GetCard()
		{
			return m_card;
		}

		/// <summary>
		/// マウスオーバー・フレーム
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetMouseOverFrameActive(bool active)
		{
		}

		/// <summary>
		/// セレクトフレームをセットする
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetSelectFrameActive(bool active)
		{
			selectFrame.SetActive(active);
			// A disabled button stops click events and makes OnPointerEnter, OnPointerExit and
			// OnPointerUp return early.
			frameButton.enabled = !active;
		}

		/// <summary>
		/// イベント設定
		/// </summary>
		public void SetEventClick(System.Action<Card> eventClick)
		{
			// Assignment rather than +=, so a later call drops the previous handler.
			m_eventClick = eventClick;
		}
		public void SetEventMouseOver(System.Action<Card> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}
		public void SetEventMouseOut(System.Action<Card> eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}

		/// <summary>
		/// EventSystemType
		/// </summary>
		private void OnClickFrameButton()
		{
			// クリック時には確実に発動
			// スマホではマウスオーバーイベントを発火する前にダイレクトにクリックイベントが呼ばれるので
			if (m_eventMouseOver != null)
				m_eventMouseOver(m_card);

			// Runs after the hover callback, so the owner sees a hover and then a click for the
			// same card.
			if (m_eventClick != null)
				m_eventClick(m_card);
			return;
		}
		#region IPointerEnterHandler implementation
		public void OnPointerEnter (PointerEventData eventData)
		{
			if (frameButton.enabled == false)
				return;

			if (m_eventMouseOver != null)
				m_eventMouseOver(m_card);
		}
		#endregion

		#region IPointerExitHandler implementation
		public void OnPointerExit (PointerEventData eventData)
		{
			if (frameButton.enabled == false)
				return;

			if (m_eventMouseOut != null)
				m_eventMouseOut(m_card);
		}
		#endregion

		#region IPointerUpHandler implementation
		public void OnPointerUp (PointerEventData eventData)
		{
			// Lifting the pointer counts as leaving the frame, so the mouse-out callback fires
			// here too.
			if (frameButton.enabled == false)
				return;

			if (m_eventMouseOut != null)
				m_eventMouseOut(m_card);
		}
		#endregion
	}
}
