/*
 * Modal for a level gain. It reads the current level from UserService and shows the previous level
 * as that level minus diffUserLevel. It also shows or hides the resource-limit object from the
 * level record. Closing calls the opener's callback before removing the view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class QuestResultLevelUpView : ViewBase 
	{
		[SerializeField]
		Button closeButton;

		[SerializeField]
		Text levelText;

		[SerializeField]
		Text nextLevelText;

		[SerializeField]
		GameObject resourceLimit;


		public delegate void OnClickColse();

		public class Context : ViewContext
		{
			public Models.QuestFinish.UserLevel userlevelInfo;
			public OnClickColse clickClose;
		}
		Models.QuestFinish.UserLevel m_userlevelInfo;
		OnClickColse m_onClickClose;

		public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
		{
			m_userlevelInfo = (viewLoadEvent.Context as Context).userlevelInfo;
			m_onClickClose = (viewLoadEvent.Context as Context).clickClose;

			Initialized();
			yield break;
		}

		private void Initialized()
		{
			closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());

			Models.UserStatus status = SingletonComponent<UserService>.Instance.status;
			// A current level of 12 with a gain of 2 shows 10 and 12.
			levelText.text = (status.level - m_userlevelInfo.diffUserLevel).ToString();
			nextLevelText.text = status.level.ToString();
			resourceLimit.SetActive(m_userlevelInfo.isResourceLimit);
		}

		private void OnClickCloseButton()
		{
			if(m_onClickClose != null)
			{
				m_onClickClose();
			}
			RemoveSelf();
		}
	}
}
