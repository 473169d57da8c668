/*
 * Pop-up announcing a newly added strategy. It shows the strategy's name and category icon from
 * the context, and the close button removes it and calls onCloseEvent. The formation button
 * changes the whole view to FormationView.
 */
using System.Collections;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class StrategyAddCompletionPopUp : ViewBase
    {
        public class Context : ViewContext
        {
            public OnCloseEvent        onCloseEvent;
            public OnFormationEvent    onFormationEvent;
            public Strategy            data;
        }

        public delegate void OnCloseEvent();
        public delegate void OnFormationEvent();

        [SerializeField] private Text               strategyNameText;
        [SerializeField] private Button             closeButton;
        [SerializeField] private StrategyAttributeIcon      strategyIcon;
        [SerializeField] private Button             formationButton;

        private Strategy         strategy;
        private Context         context;


        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            context =       viewLoadEvent.GetContext<Context>();
            strategy =      context.data;


            closeButton.OnClickAsObservable().Subscribe( _ =>
            OnCloseClick() );

            formationButton.OnClickAsObservable().Subscribe( _ =>
            OnFormationClick() );


            Setup();

            yield break;
        }


        private void Setup()
        {
            strategyNameText.text = strategy.strategyName;
            // The icon is chosen by the string form of the category.
            strategyIcon.ChangeTexture( strategy.strategyCategory.ToString() );
        }

        
        private void OnCloseClick()
        {
            RemoveSelf();

            // onCloseEvent is optional; RemoveSelf runs whether or not it is set.
            if( context.onCloseEvent == null ) return;
            context.onCloseEvent();
        }

        private void OnFormationClick()
        {
            // This local shadows the context field; the switch goes through
            // ViewService.ChangeView, and the pop-up's onFormationEvent is not called here.
            var context =       new FormationView.Context();
            
            SingletonComponent<ViewService>.Instance.ChangeView( context );
        }

        private void OnFormationCloseClick( System.Collections.Generic.List<Deck> deckList )
        {
            
        }
    }
}
