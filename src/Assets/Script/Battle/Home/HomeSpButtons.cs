/*
 * Drives the home screen's shortcut buttons and their count badges. Setup binds the mission, shop
 * and mailbox buttons to OnClickSpButton, which opens the matching modal view through ViewService.
 * It then refreshes the badges. The mission and mailbox views get an onCloseEvent that refreshes
 * the badges again when they close. The badges are read from UserService's status, and each is
 * hidden, shown with its number, or capped at 99+.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	///     「ホーム」画面 - 特別ボタン
	/// </summary>
	public class HomeSpButtons : MonoBehaviour
	{
		/// <summary>
		/// Setup binds only Mission, Shop and MailBox to buttons. The News and Identification cases
		/// do nothing.
		/// </summary>
		private enum SpButtonType
		{
			Mission,
			Inventory,
			Shop,
			Option,
			MailBox,
			News,
			Title,
			Identification
		}

		// ミッション画面・ボタン
		[SerializeField] private Button missionButton;

		// ショップ画面・ボタン
		[SerializeField] private Button shopButton;

		// メールボックス画面・ボタン
		[SerializeField] private Button mailBoxButton;

		/// <summary>
		/// Each badge object needs a Text somewhere in its hierarchy to show its count.
		/// </summary>
		[SerializeField] private GameObject missionBadgeObject;
		[SerializeField] private GameObject mainBoxBadgeObject;


		/// <summary>
		///     設定
		/// </summary>
		public void Setup()
		{
			// ボタンのコールバックを登録
			missionButton.OnClickAsObservable().Subscribe(_ => OnClickSpButton(SpButtonType.Mission));
			// Each Setup call adds new subscriptions, so a second call would open each view twice
			// per click. Setup should run once per instance.
			shopButton.OnClickAsObservable().Subscribe(_ => OnClickSpButton(SpButtonType.Shop));
			mailBoxButton.OnClickAsObservable().Subscribe(_ => OnClickSpButton(SpButtonType.MailBox));
			// Badges are refreshed once at setup so they show the current status before any view
			// is opened.
			UpdateNotification();
		}

		/// <summary>
		///     ボタン押下時の処理
		/// </summary>
		/// <param name="type">種類</param>
		private void OnClickSpButton(SpButtonType type)
		{
			switch (type)
			{
				case SpButtonType.Mission:
				{
					var context = new MissionView.Context();
					// Closing the mission view re-reads the status and redraws both badges. The
					// Shop, Option and Title views get no such hook.
					context.onCloseEvent += () =>
					{
						UpdateNotification();
					};
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
				}

				case SpButtonType.Inventory:
				{
					var context = new InventoryView.Context();
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
				}

				case SpButtonType.Shop:
				{
					var context = new ShopView.Context();
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
				}

				case SpButtonType.Option:
				{
					var context = new OptionView.Context();
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
				}

				case SpButtonType.MailBox:
				{
					var context = new MailBoxView.Context();
					context.onCloseEvent += () =>
					{
						UpdateNotification();
					};
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
				}

				case SpButtonType.News:
				{
					// The News and Identification cases open nothing.
					break;
				}

				case SpButtonType.Title:
				{
					SingletonComponent<ViewService>.Instance.AddModalView(new TitleView.Context());
					break;
				}

				case SpButtonType.Identification:
				{
					break;
				}
			}
		}

		/// <summary>
		///     お知らせ更新
		/// </summary>
		public void UpdateNotification()
		{
			RequestNotification();
		}

		/// <summary>
		///     通知処理
		/// </summary>
		private void RequestNotification()
		{
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			// The mail badge counts mail not yet received. For example, a count of 10 with a
			// receivedCount of 7 gives 3.
			updateInformation(mainBoxBadgeObject, status.mailBoxCount.count - status.mailBoxCount.receivedCount);
			updateInformation(missionBadgeObject, status.missionAttainsCount);
		}

		/// <summary>
		///     通知情報更新
		/// </summary>
		private void updateInformation(GameObject informationObject, int informationNum)
		{
			// Zero or a negative value hides the badge, 1 to 99 shows the number, and anything
			// over 99 shows 99+. For example, 150 gives 99+, 42 gives 42, and -2 hides the badge.
			if (0 >= informationNum)
			{
				// お知らせ非表示
				informationObject.SetActive(false);
			}
			else if (99 < informationNum)
			{
				// お知らせ表示
				informationObject.SetActive(true);
				// The badge is activated before the lookup, because GetComponentInChildren without
				// includeInactive skips inactive objects. If no Text is found, setting text
				// throws.
				informationObject.transform.GetComponentInChildren<Text>().text = "99+";
			}
			else
			{
				// お知らせ表示
				informationObject.SetActive(true);
				informationObject.transform.GetComponentInChildren<Text>().text = informationNum.ToString();
			}
		}
	}
}
