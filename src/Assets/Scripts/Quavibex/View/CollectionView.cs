/*
 * Collection menu that fetches the current card gift campaign and wires buttons to the card
 * collection, card gift, card love and scenario collection screens and back to home. It shows the
 * campaign badge when a campaign is active. The campaign call is awaited before any button is
 * subscribed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{
	public class CollectionView : ViewBase
	{
		public class Context : ViewContext
		{
		}

		[SerializeField] private Button cardCollectionButton;
		[SerializeField] private Button cardGiftButton;
		[SerializeField] private Button cardLoveButton;
		[SerializeField] private Button scenarioCollectionButton;
		[SerializeField] private Button backButton;

		[SerializeField] private CollectionEventTrustBadge eventTrustBadge;

		private long m_campaignType;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Reset so a missing or empty campaign reply leaves the badge hidden.
			m_campaignType = 0;

			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.CardGift.GetCampaign(), responce);

			OnRpcGiftGetCampaign(responce.result);

			// 英傑図鑑
			cardCollectionButton.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonComponent<ViewService>.Instance.ChangeView(new CardCollectionView.Context());
			});

			// 英傑プレゼント
			if(SingletonComponent<UserService>.Instance.status.isCardGiftOpened == true)
			{
				// The gift button works only once isCardGiftOpened is set. Otherwise it is greyed
				// to half brightness, made non-interactable and given no click handler.
				cardGiftButton.interactable = true;
				cardGiftButton.image.color = Color.white;
				cardGiftButton.OnClickAsObservable().Subscribe (_ => {
					SingletonComponent<ViewService>.Instance.ChangeView (new CardGiftSelectCardView.Context ());
					// チュートリアルのチェックポイント
					SingletonComponent<TutorialService>.Instance.OnCheckPoint();
				});
			}
			else
			{
				cardGiftButton.image.color = new Color(0.5f, 0.5f, 0.5f);
				cardGiftButton.interactable = false;
			}

			// 英傑愛
			cardLoveButton.OnClickAsObservable().Subscribe (_ => {
				SingletonComponent<ViewService>.Instance.ChangeView (new CardLoveView.Context());
			});

			// シナリオ図鑑
			scenarioCollectionButton.OnClickAsObservable().Subscribe (_ => {
				SingletonComponent<ViewService>.Instance.ChangeView (new ScenarioCollectionView.Context());
			});
			backButton.OnClickAsObservable().Subscribe(_ => {
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
			});

			// Zero means no campaign; types 1 to 3 pick the badge sprite in
			// CollectionEventTrustBadge.Setup.
			if(m_campaignType != 0)
			{
				eventTrustBadge.gameObject.SetActive(true);
				eventTrustBadge.Setup(m_campaignType);
			}
			else
			{
				eventTrustBadge.gameObject.SetActive(false);
			}
		}


		public override void OnViewDidChange()
		{
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
		}

		private void OnRpcGiftGetCampaign(JsonObject result)
		{
			var data = result.dictionary;
			if(data != null)
			{
				// campaign_type falls back to 0 when absent.
				m_campaignType = data.GetValue("campaign_type", 0L);
			}
		}
	}
}
