/*
 * Shows one dropped card: the character for its card id, its name and the drop message from the
 * context. The close button calls the opener's callback first and then removes the view, so the
 * caller can continue its own sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class QuestResultDropCardView : ViewBase 
	{

		[SerializeField]
		UICharacter uiCharacter;

		[SerializeField]
		Text cardNameText;

		[SerializeField]
		Text messageText;

		[SerializeField]
		Button closeButton;


		public delegate void OnClickColse();

		public class Context : ViewContext
		{
			public Models.DropCard dropCardInfo;
			public OnClickColse clickClose;
		}
		Models.DropCard m_dropCardInfo;
		OnClickColse m_onClickClose;

		public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
		{
			// Both fields are read before Setup, which uses dropCardInfo.card.
			m_dropCardInfo = (viewLoadEvent.Context as Context).dropCardInfo;
			m_onClickClose = (viewLoadEvent.Context as Context).clickClose;

			closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());

			Setup();
			yield break;
		}

		private void Setup()
		{
			uiCharacter.ShowCharacter((int)m_dropCardInfo.card.cardId);

			cardNameText.text = m_dropCardInfo.card.cardName;
			messageText.text = m_dropCardInfo.dropMessage;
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
