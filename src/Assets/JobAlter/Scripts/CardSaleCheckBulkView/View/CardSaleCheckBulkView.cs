/*
 * Confirms a bulk sale of the cards chosen in CardSaleBulkView. It shows their summed price, and
 * Sale sends all their cardSeqIds in one CardBox.Sale RPC. The sale sound, effect and particles
 * start only once the server answers. When the effect ends, the closeWindow callback runs and then
 * the view is removed, so the opener refreshes only after a sale; Cancel removes the view without
 * calling it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class CardSaleCheckBulkView : ViewBase
	{
		[SerializeField]
		Text priceText;
		[SerializeField]
		private Button saleButton;
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private CardSaleBulkEffect effect;

		[SerializeField]
		private GameObject particle;
		[SerializeField]
		private CardSaleBulkEffect cardSaleBulkEffect;

		public delegate void OnCloseWindow();

		public class Context : ViewContext
		{
			public OnCloseWindow closeWindow;
			public List<Quavibex.Models.Card> saleCardList;
		}

		private List<Quavibex.Models.Card> m_saleCardList;

		private CardSaleCheckBulkView.OnCloseWindow m_onCloseWindow;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.Context as CardSaleCheckBulkView.Context;
			m_onCloseWindow = context.closeWindow;
			m_saleCardList = context.saleCardList;

			Initialized();
			yield break;
		}

		private void Initialized()
		{
			// Registers the sale sound that OnCardSale plays.
			SingletonComponent<SoundService>.Instance.AddLoadSe(new []{ "_10490001" });
            saleButton.OnClickAsObservable().Subscribe(_  => OnClickSaleButton());
			cancelButton.OnClickAsObservable().Subscribe(_  => OnClickCancelButton());
			SetPrice();
			effect.SetupCardInfo(m_saleCardList);
			// Particles stay stopped until OnCardSale starts them.
			foreach(Transform flags in particle.transform)
				flags.GetComponent<ParticleSystem>().Stop();
		}

		void SetPrice()
		{
			long totalPrice = 0;
			foreach(var cardInfo in m_saleCardList)
				totalPrice += cardInfo.price;

			priceText.text = totalPrice.ToString();
		}

		void OnCardSale()
		{
			SingletonComponent<SoundService>.Instance.PlaySe("_10490001", SoundService.AudioSourceChannel.COMMON, null);
			saleButton.enabled = false;
			cancelButton.enabled = false;
			effect.SetupEndAction(OnEffectEnd);
			effect.StartEffect();
			particle.SetActive(true);
			foreach(Transform flags in particle.transform)
			{
				flags.GetComponent<ParticleSystem>().Play();
			}
		}

		void OnEffectEnd()
		{
        	if(m_onCloseWindow != null)
				m_onCloseWindow();
        	RemoveSelf();
		}
		
    	void OnClickSaleButton()
		{
			// Both buttons and the effect's card events are disabled before the request so
			// repeated taps do not send the sale again.
			saleButton.interactable = false;
			cancelButton.interactable = false;
			cardSaleBulkEffect.DisableAllCardSaleEvent();
			var rpcService = SingletonComponent<RpcService>.Instance;

			var cardSeqList = new long[m_saleCardList.Count];
			int num = 0;
			foreach(var cardInfo in m_saleCardList)
			{
				cardSeqList[num] = cardInfo.cardSeqId;
				num++;
			}
			rpcService.Call(Commands.CardBox.Sale(cardSeqList), (JsonObject result) => {
				OnCardSale();
			});
		}

		void OnClickCancelButton()
		{
			RemoveSelf();
		}
	}
}
