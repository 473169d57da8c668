/*
 * Abstract screen for picking two cards for a gacha draw, then confirming and drawing. Initialized
 * wires every button and builds the frame list through virtual hooks. A side button sets
 * m_selectDirection and opens the picker popup. FrameClick fills that side and moves the direction
 * to the empty side until both are filled, which unlocks OK. OK closes the picker and enables the
 * draw button, which asks the server for the magic cost and then opens a confirm modal whose start
 * callback is DrawStart. Subclasses store the chosen frames and own the big preview frames through
 * the Get/Set/SetActive hooks, which the base only calls.
 */
using Quavibex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// ガチャセレクト画面
	/// </summary>
	public abstract class GachaSelectBaseView : ViewBase
	{
		/// <summary>
		/// 定数
		/// </summary>
		protected static class Constants
		{
			/// <summary>
			/// Has one {0} placeholder, so it needs a format call with at least one argument;
			/// MessageCheck below is shown as is once OK is pressed.
			/// </summary>
			public const string MessageSelect = "二体の{0}英傑を選択してください";
			public const string MessageCheck = "この二体の英傑でよろしいですか？";

			public const int TypeGacha1 = 1;
			public const int TypeGacha2 = 2;
		}

		/// <summary>
		/// Which side the next card pick fills: SELECT_NONE while the picker is closed, LEFT paired
		/// with charSelect1Button, dummyCharSelect1Button and the Left hooks, RIGHT with their
		/// 2/Right counterparts.
		/// </summary>
		public enum SelectDirection
		{
			SELECT_NONE = 0,
			SELECT_LEFT,
			SELECT_RIGHT
		}

		[SerializeField] protected GameObject selectCharPopup;				// 武将選択ポップアップ
		[SerializeField] protected GameObject noSelectPopup;				// 武将未選択ポップアップ
		[SerializeField] protected GameObject selectChar1Base;				// キャラ1選択
		[SerializeField] protected GameObject selectChar2Base;				// キャラ2選択
		[SerializeField] protected Button charSelect1Button;				// キャラ1選択
		[SerializeField] protected Button charSelect2Button;				// キャラ2選択
		/// <summary>
		/// Shown while its side is targeted, or on hover while no side is targeted; FrameClick
		/// hides it once its side is filled.
		/// </summary>
		[SerializeField] protected Image dummyCharSelect1Button;			// ダミーキャラ1選択・マウスオーバー時表示用フレームも兼ねて
		[SerializeField] protected Image dummyCharSelect2Button;			// ダミーキャラ2選択・マウスオーバー時表示用フレームも兼ねて
		[SerializeField] protected Button backButton;						// ガチャトップへ戻る
		[SerializeField] protected HomeButtonSub homeButton;				// ホームへボタン
		[SerializeField] protected Button okButton;							// OKボタン
		[SerializeField] protected Button itemSelectButton;					// アイテム選択ボタン
		[SerializeField] protected GachaCheckButton effectSkipButton;		// 演出スキップ
		[SerializeField] protected Text itemNameText;						// アイテム名
		[SerializeField] protected Text needMagicext;						// 必要魔法の数
		[SerializeField] protected Text selectMessageText;					// メッセージ用
		[SerializeField] protected GachaButton gachaButton;					// ガチャ始めるボタン
		[SerializeField] protected Header header;                      		// 個数の場所
		[SerializeField] protected Image reifuEffect;                       // レビューアイテムを選んだ時に出てくるやつ

		/// <summary>
		/// 一覧にあるID 各世代の1種類(参議院は一時対応で無し)
		/// </summary>
		[SerializeField]
		protected List<string> reviewLastIds = new List<string> { "5001" };

		/// <summary>
		/// レビュー[デフォルトID]
		/// 他のレビューIDから算出する場合に使用
		/// </summary>
		protected long reihuItemFirstId = 5004;

		#region レビュー・ローカル通知
		/// <summary>
		/// 一覧に含まれているか
		/// </summary>
		/// <returns>The include review last identifier.</returns>
		/// <param name="idStr">Identifier.</param>
		protected bool CheckIncludeReviewLastId(string idStr)
		{
			// True when idStr ends with any entry, e.g. "15001" matches "5001"; an empty list
			// gives false, and a null idStr throws once the list has an entry, since EndsWith is
			// called on it.
			return (reviewLastIds.Where(id => idStr.EndsWith(id)).FirstOrDefault() != null);
		}

		/// <summary>
		/// レビューの通知を出す
		/// </summary>
		protected void UpdateLocalNotification()
		{
			// 選択したのが該当評十なら
			if (m_itemBox != null && m_itemBox.itemId / 10000 == reihuItemFirstId)
				return;

			// Reached when no item is chosen or the item ID divided by 10000 is not
			// reihuItemFirstId; with integer division an itemId of 50041234 gives 5004 and returns
			// above instead.
			LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Gacha , string.Format("一血卍傑が可能になりました", string.Empty), string.Format("一血卍傑が可能になりました", string.Empty),86400);
		}
		#endregion
		//星一つの背景
		private LWF.Movie mainMovie;


		/// <summary>
		/// ガチャで出せる武将のリスト
		/// </summary>
		protected List<Card> m_cardList;

		/// <summary>
		/// 表示してる武将のリスト
		/// </summary>
		protected List<GachaCharFrameBase> m_smallFrameList;

		/// <summary>
		/// Set by the side buttons, moved to the still-empty side by FrameClick, and reset to
		/// SELECT_NONE only by CloseCharSelectPopup; the hover handlers toggle dummy frames only
		/// while it is SELECT_NONE.
		/// </summary>
		protected SelectDirection			m_selectDirection;			// 選択中はどっち？
		protected Card 						m_mouseOverCard;			// マウスオーバー情報
		/// <summary>
		/// Filled by OnGetNeedMagic from need_magic and copied into the confirm modal in
		/// CallBackGetNeedMagic, so it must be refreshed before that modal is built.
		/// </summary>
		protected long 						m_needMagic;				// 必要魔力
		/// <summary>
		/// Null until an item comes back from the inventory modal; while null, draw cost requests
		/// send item ID 0.
		/// </summary>
		protected ItemBox				m_itemBox;					// アイテム情報
		protected Models.GachaDraw m_drawInfo;			// ガチャ引いた後の情報
		/// <summary>
		/// Passed unchanged as boosterType to the inventory modal; nothing in this class assigns
		/// it.
		/// </summary>
		protected int				m_generation;			// 世代
		/// <summary>
		/// When true, OnClickDrawButton reads tutorial progress to choose which cost command to
		/// send.
		/// </summary>
		protected bool isTutorial;

		protected Card						m_selectCard1;			// 選択済のカード1
		protected Card						m_selectCard2;			// 選択済のカード2

		/// <summary>
		/// 初期化
		/// </summary>
		protected void Initialized()
		{
			// Cleared before InheritanceInitialized runs, so a subclass can switch tutorial mode
			// on there.
			isTutorial = false;
			// キャラ1を押す
			charSelect1Button.OnClickAsObservable().Subscribe (_ => 
				{ 
					this.OnClickCharSelect1Button();
				});
			charSelect1Button.OnPointerEnterAsObservable().Subscribe(_ =>  { 
					this.OnMouseOverCharSelect1Button (true); });
			charSelect1Button.OnPointerExitAsObservable().Subscribe(_ =>  { 
					this.OnMouseOverCharSelect1Button (false); });

			// キャラ2を押す
			charSelect2Button.OnClickAsObservable().Subscribe (_ => {
					this.OnClickCharSelect2Button();
				});
			charSelect2Button.OnPointerEnterAsObservable().Subscribe (_ => {
					this.OnMouseOverCharSelect2Button (true); });
			charSelect2Button.OnPointerExitAsObservable().Subscribe (_ => {
					this.OnMouseOverCharSelect2Button (false); });

			// ガチャ選択へもどる
			backButton.OnClickAsObservable().Subscribe (_ => {
				this.OnClickBackButton ();
			});

			// Handlers here are added with +=, so Initialized must run once per instance or the
			// home and draw handlers fire more than once.
			homeButton.Setup ();
			homeButton.onClickEvent += OnClickHomeButton;

			// アイテム選択
			itemSelectButton.OnClickAsObservable().Subscribe (_ => {
				this.OnClickItemSellectButton ();
			});

			// OK
			okButton.OnClickAsObservable().Subscribe (_ => {
				this.OnClickOkButton ();
			});

			// 引くやーつ
			gachaButton.onClickEvent += OnClickDrawButton;

			// Builds the list frames and then the selected-slot frames through subclass hooks; the
			// base versions do nothing.
			CreateFrameList ();

			CreateSelectFrame ();

			// Start in the same closed-picker state that CloseCharSelectPopup restores:
			// placeholder shown, picker hidden, OK and draw disabled, no dummy highlight.
			noSelectPopup.SetActive (true);
			selectCharPopup.SetActive (false);

			// 二人選択しないと押せない
			okButton.interactable = false;

			gachaButton.SetButtonActive (false);

			dummyCharSelect1Button.gameObject.SetActive (false);
			dummyCharSelect2Button.gameObject.SetActive (false);

			// The base SetSelectMessage is empty, so the prompt text comes only from a subclass
			// override.
			SetSelectMessage ();

			// 継承クラスの初期化
			InheritanceInitialized ();

			// Runs last, after the subclass hook, so loading starts only once subclass setup is
			// done.
			gachaButton.StartLoad();
		}

		public virtual void SetBeforeCard()
		{
		}

		public virtual void SetSelectMessage()
		{
		}

		public virtual void InheritanceInitialized()
		{
		}

		/// <summary>
		/// 必要な魔力が算出出来たら更新する処理
		/// </summary>
		/// <param name="result">Result.</param>
		public virtual void OnGetNeedMagic(JsonObject result)
		{
			// Each key falls back to the 0 passed as default; the times arrive as long and are
			// widened to float for SetTime.
			var dict = result.dictionary;
			m_needMagic = dict.GetValue ("need_magic", (long)0) ;
			float needTime = dict.GetValue ("need_time", (long)0);
			float restTime = dict.GetValue ("rest_time", (long)0);
			needMagicext.text = m_needMagic.ToString () + "個";
			gachaButton.Reset ();
			gachaButton.SetTime (needTime, restTime);
		}

		public virtual void OnGachaSindaiDraw(JsonObject result)
		{
		}

		/// <summary>
		/// ポップアップを閉じる時に、選択状態等を戻す
		/// </summary>
		private void CloseCharSelectPopup()
		{
			// Undoes every pick: hides the picker, clears direction and hover card, hides both
			// previews and delete buttons, unmarks and forgets both chosen frames, and re-enables
			// the side buttons that FrameClick disabled.
			gachaButton.SetButtonActive (false);

			selectCharPopup.SetActive (false);
			noSelectPopup.SetActive (true);
			m_selectDirection = SelectDirection.SELECT_NONE;
			m_mouseOverCard = null;

			// マウスオーバーしてだキャラのダミーフレームを隠す
			dummyCharSelect1Button.gameObject.SetActive (false);
			SetActiveBigFrameLeft(false);
			SetActiveDeleteBtnBigFrameLeft(false);
			// Reads the chosen frame only through the subclass getter; with the base getter's null
			// this block is skipped.
			if (GetSmallFrameLeft() != null)
			{
				GetSmallFrameLeft().SetSelectFrameActive (false);
				SetSmallFrameLeft (null);
			}

			dummyCharSelect2Button.gameObject.SetActive (false);
			SetActiveBigFrameRight(false);
			SetActiveDeleteBtnBigFrameRight(false);
			if (GetSmallFrameRight() != null)
			{
				GetSmallFrameRight().SetSelectFrameActive (false);
				SetSmallFrameRight(null);
			}

			// 二人選択しないと押せない
			okButton.interactable = false;

			// 選択したキャラのボタンを押せるように
			charSelect1Button.enabled = true;
			charSelect2Button.enabled = true;

			SetSelectMessage ();

			// 継承クラスの行いたい事も実施
			// 継承クラスで押したフラグ等を解除するのを想定中
			InheritancePopupCloseButton();
		}

		#region フレーム等設定
		/// <summary>
		/// 最初に表示する武将フレーム作成
		/// </summary>
		public virtual void CreateFrameList()
		{
		}

		/// <summary>
		/// 選択中のフレーム作成
		/// </summary>
		public virtual void CreateSelectFrame()
		{
		}

		/// <summary>
		/// 小さいフレームをクリックした時の共通処理(左側)
		/// </summary>
		public virtual void FrameClickedLeft()
		{
		}

		/// <summary>
		/// 選択中の小さいフレームを取得する(左側)
		/// </summary>
		public virtual void SetSmallFrameLeft(GachaCharFrameBase frame)
		{
		}

		/// <summary>
		/// 選択中の小さいフレームを取得する(左側)
		/// </summary>
		public virtual GachaCharFrameBase GetSmallFrameLeft()
		{
			// Null means no card is chosen on this side; FrameClick, the pointer handlers and
			// CloseCharSelectPopup all test it, so an override must return null after
			// SetSmallFrameLeft(null).
			return null;
		}

		/// <summary>
		/// 小さいフレームをクリックした時の共通処理(右側)
		/// </summary>
		public virtual void FrameClickedRight()
		{
		}

		/// <summary>
		/// 選択中の小さいフレームを取得する(右側)
		/// </summary>
		public virtual void SetSmallFrameRight(GachaCharFrameBase frame)
		{
		}

		/// <summary>
		/// 選択中の小さいフレームを取得する(右側)
		/// </summary>
		public virtual GachaCharFrameBase GetSmallFrameRight()
		{
			// Same null-means-empty rule as GetSmallFrameLeft, for the right side.
			return null;
		}

		/// <summary>
		/// 左のビッグフレーム表示・非表示
		/// </summary>
		public virtual void SetActiveBigFrameLeft(bool active)
		{
		}

		/// <summary>
		/// 左のビッグフレームデータ
		/// </summary>
		public virtual void SetDataBigFrameLeft(Card card)
		{
		}

		/// <summary>
		/// 左のビッグフレーム側の武将解除ボタン表示・非表示
		/// </summary>
		public virtual void SetActiveDeleteBtnBigFrameLeft(bool active)
		{
		}

		/// <summary>
		/// 右のビッグフレーム表示・非表示
		/// </summary>
		public virtual void SetActiveBigFrameRight(bool active)
		{
		}

		/// <summary>
		/// 右のビッグフレームデータ
		/// </summary>
		public virtual void SetDataBigFrameRight(Card card)
		{
		}

		/// <summary>
		/// 右のビッグフレーム側の武将解除ボタン表示・非表示
		/// </summary>
		public virtual void SetActiveDeleteBtnBigFrameRight(bool active)
		{
		}
		#endregion

		#region クリック・マウスオン
		/// <summary>
		/// キャラ1を選ぶボタンイベント
		/// </summary>
		private void OnClickCharSelect1Button()
		{
			// Switching over from the right side hides the right dummy frame so only the side
			// being filled is highlighted.
			if (m_selectDirection == SelectDirection.SELECT_RIGHT)
			{
				dummyCharSelect2Button.gameObject.SetActive (false);
			}

			m_selectDirection = SelectDirection.SELECT_LEFT;
			selectCharPopup.SetActive (true);
			noSelectPopup.SetActive (false);

			dummyCharSelect1Button.gameObject.SetActive (true);

			// Each user step reports a tutorial checkpoint; the same call follows OK, draw and
			// frame clicks.
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// キャラ2を選ぶボタンイベント
		/// </summary>
		private void OnClickCharSelect2Button()
		{
			if (m_selectDirection == SelectDirection.SELECT_LEFT)
			{
				dummyCharSelect1Button.gameObject.SetActive (false);
			}

			m_selectDirection = SelectDirection.SELECT_RIGHT;
			selectCharPopup.SetActive (true);
			noSelectPopup.SetActive (false);

			dummyCharSelect2Button.gameObject.SetActive (true);

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// マウスオーバー時、選択した時・・・未選択の側のダミーフレーム表示もする。
		/// </summary>
		private void OnMouseOverCharSelect1Button(bool isEnter)
		{
			// Hover highlighting applies only while no side is targeted; once a side is chosen its
			// dummy frame marks it and a pointer exit must not hide it.
			if (m_selectDirection == SelectDirection.SELECT_NONE)
			{
				dummyCharSelect1Button.gameObject.SetActive (isEnter);
			}
		}

		/// <summary>
		/// キャラ2を選ぶボタンのマウスオーバー
		/// </summary>
		private void OnMouseOverCharSelect2Button(bool isEnter)
		{
			if (m_selectDirection == SelectDirection.SELECT_NONE)
			{
				dummyCharSelect2Button.gameObject.SetActive (isEnter);
			}
		}

		/// <summary>
		/// ガチャセレクトへもどる
		/// </summary>
		private void OnClickBackButton()
		{
			// Back first closes an open picker, which also drops any chosen cards; only with the
			// picker closed does it leave for the gacha top view.
			if (selectCharPopup.activeSelf)
			{
				CloseCharSelectPopup ();
			}
			else
			{
				SingletonComponent<ViewService>.Instance.ChangeView ((ViewContext)new GachaView.Context(), null);
			}
		}

		/// <summary>
		/// ガチャトップへもどる(戻ると言うよりHome)
		/// </summary>
		private void OnClickHomeButton()
		{
			SingletonComponent<ViewService>.Instance.ChangeView ((ViewContext)new HomeView.Context(), null);
		}

		/// <summary>
		/// アイテム選択
		/// </summary>
		private void OnClickItemSellectButton()
		{
			// OnBackInventoryView is handed over as closeWindow and receives the picked item's
			// JSON.
			var context = new InventoryView.Context ();
			context.closeWindow = OnBackInventoryView;
			context.boosterType = m_generation;
			SingletonComponent<ViewService>.Instance.AddModalView((ViewContext)context);
		}

		/// <summary>
		/// ポップアップを閉じた時の事
		/// </summary>
		public virtual void InheritancePopupCloseButton()
		{
		}

		/// <summary>
		/// この二人でガチャ確認！
		/// </summary>
		private void OnClickOkButton()
		{
			// Keeps the chosen cards and the current m_selectDirection, but closes the picker and
			// enables the draw button.
			selectCharPopup.SetActive (false);
			noSelectPopup.SetActive (true);

			gachaButton.SetButtonActive (true);

			selectMessageText.text = Constants.MessageCheck;

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// ガチャ引く用
		/// </summary>
		private void OnClickDrawButton()
		{
			// Item ID 0 is sent when no item is chosen.
			var itemId = (long)0;
			if (m_itemBox != null)
			{
				itemId = m_itemBox.itemId;
			}

			bool isDrawFinish = false;
			if (isTutorial)
			{
				// Stage stays 0 when no tutorial entry has tutorialId 1; the first such entry
				// wins.
				var stage = 0;
				if ( 0 < SingletonComponent<UserService>.Instance.status.tutorialIds.Count )
				{
					foreach (var data in SingletonComponent<UserService>.Instance.status.tutorialIds)
					{
						if (data.tutorialId == 1)
						{
							stage = (int)data.tutorialStage;
							break;
						}
					}
				}

				// Stage 2 or higher selects the tutorial cost command; stage 1 or a missing entry
				// (0) keeps the normal gacha command, as does any draw outside tutorial mode.
				if (1 < stage)
				{
					isDrawFinish = true;
				}
			}

			var rpc = SingletonComponent<RpcService>.Instance;
			if (isDrawFinish)
			{
				rpc.Call (Quavibex.Commands.Tutorial.GetNeedMagic(itemId), CallBackGetNeedMagic);
			}
			else
			{
				rpc.Call (Quavibex.Commands.Gacha.GetNeedMagic(itemId), CallBackGetNeedMagic);
			}

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		private void CallBackGetNeedMagic(JsonObject result)
		{
			// Runs first so m_needMagic holds the new cost when it is copied into the confirm
			// modal's context.
			this.OnGetNeedMagic(result);

			var context = new GachaCheckDrawView.Context();
			context.closeWindow = CloseCheckWindow;
			// Starting from the modal calls DrawStart, which subclasses override; closing calls
			// the empty CloseCheckWindow.
			context.clickStart = DrawStart;
			context.needMagic = m_needMagic;
			SingletonComponent<ViewService>.Instance.AddModalView((ViewContext)context);
		}
		#endregion

		#region フレーム・共通処理
		/// <summary>
		/// クリック時に選択用に尽くす処理
		/// </summary>
		protected void FrameClick(Card card)
		{
			// The checkpoint fires even when the click is ignored below.
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
			// The subclass hook runs before the filled-side check; a side that already holds a
			// frame ignores the click.
			if (m_selectDirection == SelectDirection.SELECT_LEFT)
			{
				this.FrameClickedLeft ();
				if (GetSmallFrameLeft() != null)
				{
					return;
				}
				// Only CloseCharSelectPopup re-enables this button, so the side cannot be reopened
				// from here once a pick starts.
				charSelect1Button.enabled = false;
			}
			if (m_selectDirection == SelectDirection.SELECT_RIGHT)
			{
				this.FrameClickedRight ();
				if (GetSmallFrameRight() != null)
				{
					return;
				}
				charSelect2Button.enabled = false;
			}

			// Matches by cardSeqId, not by reference; marking the frame selected also disables its
			// button and with it its hover events.
			foreach (var smallFrame in m_smallFrameList)
			{
				if (smallFrame.GetCard().cardSeqId == card.cardSeqId)
				{
					smallFrame.SetSelectFrameActive (true);
					smallFrame.SetMouseOverFrameActive (false);
					m_mouseOverCard = null;
					if (m_selectDirection == SelectDirection.SELECT_LEFT)
					{
						SetActiveDeleteBtnBigFrameLeft(true);
						SetSmallFrameLeft (smallFrame);
						dummyCharSelect1Button.gameObject.SetActive (false);

						// If the other side is still empty, targeting moves there; e.g. left
						// picked first, so the next frame click fills the right.
						if (GetSmallFrameRight() == null)
						{
							m_selectDirection = SelectDirection.SELECT_RIGHT;
							dummyCharSelect2Button.gameObject.SetActive (true);
						}
					}
					else if (m_selectDirection == SelectDirection.SELECT_RIGHT)
					{
						SetActiveDeleteBtnBigFrameRight(true);
						SetSmallFrameRight (smallFrame);
						dummyCharSelect2Button.gameObject.SetActive (false);

						if (GetSmallFrameLeft() == null )
						{
							m_selectDirection = SelectDirection.SELECT_LEFT;
							dummyCharSelect1Button.gameObject.SetActive (true);
						}
					}
				}
			}

			// 二つとも選択済なら、OKボタン押せる
			if (GetSmallFrameLeft() != null && GetSmallFrameRight() != null)
			{
				// Only CloseCharSelectPopup and Initialized set this back to false.
				okButton.interactable = true;
			}
		}

		/// <summary>
		/// フレーム上にポインタイベント(マウスオーバー)
		/// </summary>
		protected void FramePointerEnter(Card card)
		{
			// すでに選択済ならマウスオーバー無効
			if (m_selectDirection == SelectDirection.SELECT_LEFT)
			{
				// No preview while the targeted side is already filled, or for the card already
				// chosen on the other side, so one card cannot be previewed for both slots.
				if (GetSmallFrameLeft() != null)
				{
					return;
				}

				if (GetSmallFrameRight() != null && GetSmallFrameRight().GetCard().cardSeqId == card.cardSeqId)
				{
					return;
				}
			}
			if (m_selectDirection == SelectDirection.SELECT_RIGHT)
			{
				if (GetSmallFrameRight() != null)
				{
					return;
				}

				if (GetSmallFrameLeft() != null && GetSmallFrameLeft().GetCard().cardSeqId == card.cardSeqId)
				{
					return;
				}
			}


			// Every frame is visited: the hovered one is highlighted and fills the targeted side's
			// big preview, all others lose their highlight; with SELECT_NONE only highlights
			// change.
			foreach (var smallFrame in m_smallFrameList)
			{
				// マウスオーバーした武将の場合
				if (smallFrame.GetCard().cardSeqId == card.cardSeqId)
				{
					smallFrame.SetMouseOverFrameActive (true);
					if (m_selectDirection == SelectDirection.SELECT_LEFT)
					{
						SetActiveBigFrameLeft (true);
						SetDataBigFrameLeft (smallFrame.GetCard ());
					}
					else if (m_selectDirection == SelectDirection.SELECT_RIGHT)
					{
						SetActiveBigFrameRight (true);
						SetDataBigFrameRight (smallFrame.GetCard ());
					}
				}
				else
				{
					smallFrame.SetMouseOverFrameActive (false);
				}
			}
			// Recorded even with SELECT_NONE; FrameClick, FramePointerExit and
			// CloseCharSelectPopup clear it.
			m_mouseOverCard = card;
		}

		/// <summary>
		/// フレーム上にポインタイベント(マウスオーバー)離れた時
		/// </summary>
		protected void FramePointerExit(Card card)
		{
			// すでに選択済ならマウスオーバー無効
			if (m_selectDirection == SelectDirection.SELECT_LEFT && GetSmallFrameLeft() != null)
			{
				return;
			}

			if (m_selectDirection == SelectDirection.SELECT_RIGHT && GetSmallFrameRight() != null)
			{
				return;
			}

			// Unlike enter, stops at the first frame with this cardSeqId and leaves other
			// highlights as they are.
			foreach (var smallFrame in m_smallFrameList)
			{
				if (smallFrame.GetCard().cardSeqId == card.cardSeqId)
				{
					smallFrame.SetMouseOverFrameActive (false);
					if (m_selectDirection == SelectDirection.SELECT_LEFT)
					{
						SetActiveBigFrameLeft (false);
					}
					else if (m_selectDirection == SelectDirection.SELECT_RIGHT)
					{
						SetActiveBigFrameRight (false);
					}
					break;
				}
			}
			m_mouseOverCard = null;
		}
		#endregion

		#region 武将解除側のクリック
		/// <summary>
		/// 選択済武将の解除
		/// </summary>
		public virtual void SlectFrameDeleteClick(SelectDirection selectDirection)
		{
		}

		public virtual void SlectFrameDeleteClick(SelectDirection selectDirection, bool isMainCard)
		{
		}
		#endregion

		private void CloseCheckWindow()
		{
		}

		public virtual void DrawStart()
		{
		}

		/// <summary>
		/// アイテム選択したら戻って来るイベント
		/// </summary>
		/// <param name="item">Item.</param>
		private void OnBackInventoryView(JsonObject item)
		{
			var dict = item.dictionary;
			// Each return replaces the previous item; the ItemBox is built straight from the
			// returned JSON.
			m_itemBox = new ItemBox (dict);
			itemNameText.text = m_itemBox.itemName;

			var itemId = (long)0;
			if (m_itemBox != null)
			{
				itemId = m_itemBox.itemId;

				// Turned on here and not hidden again anywhere in this class.
				reifuEffect.gameObject.SetActive(true);
			}

			var rpc = SingletonComponent<RpcService>.Instance;
			// Always the gacha cost command, whatever the tutorial state, and the result goes
			// straight to OnGetNeedMagic without opening the confirm modal.
			rpc.Call (Quavibex.Commands.Gacha.GetNeedMagic(itemId), this.OnGetNeedMagic);
		}
	}
}
