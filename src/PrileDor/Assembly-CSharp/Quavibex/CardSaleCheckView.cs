/*
 * A confirmation dialog for selling one card. OnViewDidLoad reads the card and a close callback
 * from its Context, then wires the buttons, shows the price and prepares the sale effect. Pressing
 * sale locks both buttons and sends a sale request for the card's sequence id. On the reply it
 * plays a sound, the effect and the particles, and when the effect ends the close callback gets
 * the card and the dirty flag before the view removes itself. Cancel reactivates the 3D camera of
 * the AllUnitInfoView and removes the view without calling the close callback.
 */
namespace Quavibex
{
    using Quavibex.Commands;
    using Quavibex.Models;
    using System;
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class CardSaleCheckView : ViewBase
    {
        private Card m_cardInfo;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Button saleButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private CardSaleEffect effect;
        [SerializeField]
        private GameObject particle;
        /// <summary>
        /// Set only when sale is pressed, so the close callback can tell whether a sale was made.
        /// </summary>
        private bool isDirty;

        private event Action<Card, bool> CloseEvent;

        private void Initialized()
        {
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10490002" });
            ObservableExtensions.Subscribe<UniRx.Unit>(UnityUIComponentExtensions.OnClickAsObservable(this.saleButton), _ => this.OnClickSaleButton());
            ObservableExtensions.Subscribe<UniRx.Unit>(UnityUIComponentExtensions.OnClickAsObservable(this.cancelButton), _ => this.OnClickCancelButton());
            this.priceText.text = this.m_cardInfo.price.ToString();
            this.effect.SetupCardInfo(this.m_cardInfo);
            // The particles are stopped at load so they only play after the sale succeeds.
            foreach (Transform transform in this.particle.transform)
            {
                transform.GetComponent<ParticleSystem>().Stop();
            }
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            Context context = viewLoadEvent.GetContext<Context>();
            this.CloseEvent = (Action<Card, bool>) Delegate.Combine(this.CloseEvent, context.closeWindow);
            this.m_cardInfo = context.saleCard;
            this.Initialized();
            yield break;
        }

        private void OnCardSale()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10490002", SoundService.AudioSourceChannel.COMMON, null);
            // OnEffectEnd closes the view, so the close callback runs only once the animation has
            // finished.
            this.effect.SetupEndAction(new Action(this.OnEffectEnd));
            this.effect.StartEffect();
            this.particle.SetActive(true);
            foreach (Transform transform in this.particle.transform)
            {
                transform.GetComponent<ParticleSystem>().Play();
            }
        }

        private void OnClickCancelButton()
        {
            UnityEngine.Object.FindObjectOfType<AllUnitInfoView>().Camera3d.SetActive(true);
            base.RemoveSelf();
        }

        private void OnClickSaleButton()
        {
            this.isDirty = true;
            // Both buttons are locked so that neither a second request nor a cancel can happen
            // while the sale is pending.
            this.saleButton.interactable = false;
            this.cancelButton.interactable = false;
            SingletonComponent<RpcService>.Instance.Call(CardBox.Sale(new long[] { this.m_cardInfo.cardSeqId }), result => this.OnCardSale());
        }

        private void OnEffectEnd()
        {
            this.CloseEvent(this.m_cardInfo, this.isDirty);
            base.RemoveSelf();
        }

        public class Context : ViewContext
        {
            public Action<Card, bool> closeWindow;
            public Card saleCard;
        }
    }
}
