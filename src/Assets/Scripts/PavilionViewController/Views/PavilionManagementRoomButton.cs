/*
 * Tab button for one room: Setup stores its number and notice flag, the notice flag shows and
 * loads an LWF indicator, and a click raises onClickEvent with both values followed by a button
 * sound. SetSelectTab makes the selected tab non-interactable so it cannot be clicked again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class PavilionManagementRoomButton : MonoBehaviour
	{
		/* ------------------------------
		 * フィールド
		 * ------------------------------
		*/
		#region フィールド

		[SerializeField] private Button button;
		[SerializeField] private UILWFPlayer informationLwf;

		// 開催ﾌﾗｸﾞ
		bool isNotice;

		// 選択ﾌﾗｸﾞ
		bool isSelect;

		// ﾀﾌﾞ位置
		int tabNumber;

		#endregion フィールド

		/* ------------------------------
		 * メソッド
		 * ------------------------------
		*/
		#region ビルトインコールバックメソッド

		private void Awake()
		{
			tabNumber = 0;
			isNotice = false;

			// ボタンにイベントを設定
			button.OnClickAsObservable().Subscribe(_ =>
			{
				OnClick();
			});
		}

		#endregion ビルトインコールバックメソッド

		#region パブリックメソッド

		/// <summary>
		/// タブセットアップ
		/// </summary>
		/// <param name="tabNumber"></param>
		/// <param name="isNotice"></param>
		public void Setup(int tabNumber, bool isNotice)
		{
			this.tabNumber = tabNumber;
			this.isNotice = isNotice;

			// The indicator is loaded each time it is shown; hiding only deactivates it.
			if (this.isNotice)
			{
				informationLwf.gameObject.SetActive(true);
				informationLwf.Load();
			}
			else
			{
				informationLwf.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 開催情報を設定
		/// </summary>
		/// <param name="isNotice"></param>
		public void SetNotice(bool isNotice)
		{
			this.isNotice = isNotice;

			if (this.isNotice)
			{
				informationLwf.gameObject.SetActive(true);
				informationLwf.Load();
			}
			else
			{
				informationLwf.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 開催ﾌﾗｸﾞを取得
		/// </summary>
		/// <returns></returns>
		public bool GetNoticeFlag()
		{
			return isNotice;
		}

		/// <summary>
		/// 選択ﾌﾗｸﾞを設定
		/// </summary>
		/// <param name="isSelect"></param>
		public void SetSelectTab(bool isSelect)
		{
			// Acts only on a change of state, so repeated calls with the same value leave the
			// button alone.
			if (this.isSelect != isSelect)
			{
				this.isSelect = isSelect;
				if (this.isSelect)
				{
					button.interactable = false;
				}
				else
				{
					button.interactable = true;
				}
			}
		}

		#endregion パブリックメソッド
		#region プライベートメソッド

		/// <summary>
		/// タブをクリック
		/// </summary>
		private void OnClick()
		{
			// With no subscriber the click does nothing, not even the sound.
			if (onClickEvent == null)
			{
				return;
			}

			// Passes the current notice flag, which SetNotice may have changed since Setup.
			onClickEvent(tabNumber, isNotice);

			// 効果音
			SingletonComponent<SoundService>.Instance.PlaySystemSe_forCode(SystemSoundNames.SysSeNames.BUTTON_OK.ToString(), SoundService.AudioSourceChannel.COMMON);
		}

		#endregion プライベートメソッド

		public event Action<int, bool> onClickEvent;

	}
}
