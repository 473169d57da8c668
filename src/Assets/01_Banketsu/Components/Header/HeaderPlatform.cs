/*
 * Wires up the game header. Init subscribes every header button to a handler that opens a modal
 * view through ViewService, hooks up the buy button, and registers UpdateHeader with the required
 * UserServiceObserver so that server diffs refresh the display. UpdateHeader reads status and
 * resources from UserService, pushes them into the level, resource and item widgets, and
 * recomputes the notice and mission badges. When a mission, mail, shop or tool view closes, the
 * badges are refreshed before the owning Header's closeWindowEvent is raised. SetButtonEnabled
 * gates all click handlers through isButton.
 */
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
	[RequireComponent(typeof(UserServiceObserver))]
	public class HeaderPlatform : MonoBehaviour
	{
		[SerializeField]
		private Header _header;

		[SerializeField]
		private HeaderButton missionButton;

		[SerializeField]
		private HeaderButton toolButton;

		[SerializeField]
		private HeaderButton shopsButton;

		[SerializeField]
		private HeaderButton settingButton;

		[SerializeField]
		private HeaderButton noticeButton;

		[SerializeField]
		private HeaderBuyButton buyButton;

		[SerializeField]
		private PlayerLevelIndicator playerLevelUI;

		[SerializeField]
		private ResourcesIndicator resourceslUI;

		[SerializeField]
		private Button headerMenuButton;

		[SerializeField]
		public List<GameObject> simpleHideObjects = new List<GameObject>();

		[SerializeField]
		private GameObject headerTitle;

		[SerializeField]
		private SmithyUseItemField useItemField;

		/// <summary>
		/// When false, every click handler returns without opening a view; Init sets it to true.
		/// </summary>
		bool isButton;

		/// <summary>
		/// Must run once before the header is used, because without it no clicks are handled and
		/// nothing is displayed. The header menu button is optional and is subscribed only if it is
		/// assigned.
		/// </summary>
		public void Init()
		{
			// イベントの設定
			isButton = true;
			missionButton.button.OnClickAsObservable().Subscribe(_ => OnClickMissionButton());
			toolButton.button.OnClickAsObservable().Subscribe(_ => OnClickToolButton());
			shopsButton.button.OnClickAsObservable().Subscribe(_ => OnClickShopButton());
			settingButton.button.OnClickAsObservable().Subscribe(_ => OnClickSettingButton());
			noticeButton.button.OnClickAsObservable().Subscribe(_ => OnClickNoticeButton());
			if (headerMenuButton != null)
			{
				headerMenuButton.OnClickAsObservable().Subscribe(_ => OnClickHeaderMenuButton());
			}
			buyButton.onClickEvent += OnClickBuyButton;
			buyButton.Setup();

			// 使用アイテム枠
			useItemField.Setup();

			// サーバーから差分を取ってきたとき呼ばれるように
			UserServiceObserver serviceObserver = GetComponent<UserServiceObserver>();
			if (null != serviceObserver)
			{
				// Server diffs call UpdateHeader through this listener, so the header follows data
				// changes without polling.
				serviceObserver.SetListener(UpdateHeader);
			}

			UpdateHeader();
		}

		private void UpdateHeader()
		{
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			UserResource resource = SingletonComponent<UserService>.Instance.resource;

			playerLevelUI.Initialize(status);
			resourceslUI.Initialize(resource);

			useItemField.Setup();

			UpdateNotification();
		}

		private void RequestNotification()
		{
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			// The mail badge shows unreceived mail: for example, a count of 10 with a
			// receivedCount of 7 gives 3.
			noticeButton.updateInformation(status.mailBoxCount.count - status.mailBoxCount.receivedCount);
			missionButton.updateInformation(status.missionAttainsCount);
		}

		public void UpdateNotification()
		{
			RequestNotification();
		}

		public void SetButtonEnabled(bool isButton)
		{
			this.isButton = isButton;
		}

		public void ShowNormalHeader()
		{
			// Both layout switches need the title object; without it the header keeps its current
			// layout.
			if (headerTitle == null)
			{
				return;
			}

			foreach (var obj in simpleHideObjects)
			{
				obj.SetActive(true);
			}

			// The item field is moved to a fixed position for each layout, so any placement set in
			// the scene is overwritten on every switch.
			useItemField.gameObject.transform.localPosition = new Vector3(137.3f, 73f, 0f);

			headerTitle.SetActive(false);
		}

		public void ShowSimpleHeader(string title)
		{
			if (headerTitle == null)
			{
				return;
			}

			foreach (var obj in simpleHideObjects)
			{
				obj.SetActive(false);
			}

			useItemField.gameObject.transform.localPosition = new Vector3(88f, 129f, 0f);

			headerTitle.SetActive(true);

			// Expects the title object to have a child named "Text" that carries a Text component.
			headerTitle.transform.FindChild("Text").GetComponent<Text>().text = title;
		}

		void OnClickMissionButton()
		{
			if (isButton == false)
			{
				return;
			}

			MissionView.Context context = new MissionView.Context();
			context.onCloseEvent += CloseMissionEvent;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		void OnClickToolButton()
		{
			if (isButton == false)
			{
				return;
			}

			InventoryView.Context context = new InventoryView.Context();
			context.returnWindow += CloseToolEvent;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		void OnClickShopButton()
		{
			if (isButton == false)
			{
				return;
			}

			ShopView.Context context = new ShopView.Context();
			context.onCloseEvent += CloseShopEvent;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		void OnClickSettingButton()
		{

			if (isButton == false)
			{
				return;
			}

			OptionView.Context context = new OptionView.Context();
			context.onClickClose += CloseOptionEvent;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		void OnClickNoticeButton()
		{
			if (isButton == false)
			{
				return;
			}

			MailBoxView.Context context = new MailBoxView.Context();
			context.onCloseEvent += CloseMailBoxEvent;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		void OnClickBuyButton()
		{
			if (isButton == false)
			{
				return;
			}

			// No close handler is attached here, so closing this view refreshes no badges and
			// raises no Header event.
			MagicView.Context context = new MagicView.Context();
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		private void CloseOptionEvent()
		{
			// Unlike the other close handlers, this one does not refresh the badges and raises
			// closeOptionEvent instead of closeWindowEvent.
			if (_header.closeOptionEvent == null)
			{
				return;
			}

			_header.closeOptionEvent();
		}

		private void CloseMailBoxEvent()
		{
			// The badges are refreshed first, so counts changed inside the view show even when the
			// Header has no listener.
			UpdateNotification();

			if (_header.closeWindowEvent == null)
			{
				return;
			}

			_header.closeWindowEvent();
		}

		private void CloseMissionEvent()
		{
			UpdateNotification();

			if (_header.closeWindowEvent == null)
			{
				return;
			}

			_header.closeWindowEvent();
		}

		private void CloseShopEvent()
		{
			UpdateNotification();

			if (_header.closeWindowEvent == null)
			{
				return;
			}

			_header.closeWindowEvent();
		}

		private void CloseToolEvent()
		{
			UpdateNotification();

			if (_header.closeWindowEvent == null)
			{
				return;
			}

			_header.closeWindowEvent();
		}

		private void OnClickHeaderMenuButton()
		{
			if (isButton == false)
			{
				return;
			}

			SuperMenuView.Context supermenu = new SuperMenuView.Context();
			supermenu.onCloseEvent = new SuperMenuView.OnCloseEvent(OnCloseSuperMenu);

			SingletonComponent<ViewService>.Instance.AddModalView(supermenu);

			// チュートリアルのチェックポイント処理
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		void OnCloseSuperMenu()
		{
			// Searches the scene for a HomeSpButtons instance; when none exists, closing the menu
			// refreshes nothing.
			HomeSpButtons buttons = FindObjectOfType<HomeSpButtons>();

			if (buttons != null)
			{
				buttons.UpdateNotification();
			}
		}
	}
}
