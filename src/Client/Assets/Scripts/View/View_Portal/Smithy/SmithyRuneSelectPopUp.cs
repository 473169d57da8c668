/*
 * Pop-up that lets the player pick one rune from a list and confirm it. The rune list comes from
 * the context or, when that is null, from the GetRunes RPC. SmithyRuneListField shows the list and
 * reports the chosen rune, which fills the name and icon area. Confirming takes one unit of that
 * rune out of the list, closes the pop-up and passes the remaining list and the rune to
 * onConfirmEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithyRuneSelectPopUp : ViewBase
    {
        private enum eRequestType
        {
            GetAllRunes,
        }
        
        public class Context : ViewContext
        {
            public OnCloseEvent     onCloseEvent;
            public OnConfirmEvent   onConfirmEvent;
            public List<ItemBox>    runes;
        }

        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent( List<ItemBox> runes, ItemBox rune );
        
        [SerializeField] private Button         closeButton;
        [SerializeField] private Button         confirmButton;
        
        [SerializeField] private Text           runeNameText;
        [SerializeField] private Image          runeImage;
        
        [SerializeField] private SmithyRuneListField    listField;

        [SerializeField] private GameObject     operationField;

        private Context         context;
        
        private UserResource    userResource;

        private List<ItemBox>   runes;

        /// <summary>
        /// Rune shown in the operation area; while it is null the confirm button is disabled.
        /// </summary>
        private ItemBox         selectRune;
        
        
        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            selectRune =    null;
            context =       viewLoadEvent.GetContext<Context>();

            runes =         context.runes;

            closeButton.OnClickAsObservable().Subscribe( _ =>
            OnCloseClick() );
            
            confirmButton.OnClickAsObservable().Subscribe( _ =>
            OnConfirmClick() );

            // Subscribed before SetField because listField.Setup selects the first rune at once
            // and raises this event, which sets selectRune.
            listField.onClickRuneEvent += OnRuneClick;


            // If the request brings back no result, runes stays null and the list is built empty.
            if( runes == null )
                yield return StartCoroutine( CallRequest( eRequestType.GetAllRunes ) );

            SetField();

            yield break;
        }
        
        public void SetField()
        {
            listField.Setup( runes );

            // Runs after listField.Setup so the pane shows the automatic first selection, or the
            // empty state when there are no runes.
            SetRune();
        }

        public void SetRune()
        {
            if( selectRune == null )
            {
                operationField.SetActive(   false ); 
                confirmButton.interactable = false;
            }
            else                                
            {
                operationField.SetActive(   true ); 
                confirmButton.interactable =    true;
                
                runeNameText.text = selectRune.itemName;
                // iconId must parse as a long, since long.Parse throws otherwise.
                runeImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetRuneIconPath( long.Parse( selectRune.iconId ) ), BundleCacheLevel.MIN );
            }
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // RPC関連
        // = = = = = = = = = = = = = = = = = = = = 
        private IEnumerator CallRequest( eRequestType type, ArrayList param = null )
        {
            var rpc =       SingletonComponent<RpcService>.Instance;
            var response =  rpc.ObtainResponse();

            switch( type )
            {
            case eRequestType.GetAllRunes:  yield return rpc.CallWait( Quavibex.Commands.Facility.GetRunes(), response ); break;
            }

            // A null result leaves runes untouched.
            if( response.result != null )
                AnalysisJson( response.result, type );
        }

        private void AnalysisJson( JsonObject jsonObj, eRequestType type )
        {
            switch( type )
            {
            case eRequestType.GetAllRunes:
            
                this.runes =    new List<ItemBox>();
                
                // When the runes object has no collection, runes ends as an empty list rather than
                // null.
                var runeObj = jsonObj.dictionary.GetObject( "runes" );
                
                if( runeObj.collection != null )
                {
                    runeObj.collection.ForEach(     i =>
                    {
                        var run = new ItemBox( i.dictionary );
                        this.runes.Add( run );
                    });
                }
                
                break;
            }
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // ボタンイベント
        // = = = = = = = = = = = = = = = = = = = = 
        private void OnCloseClick()
        {
            RemoveSelf();
            
            if( context.onCloseEvent == null ) return;
            context.onCloseEvent();
        }

        private void OnConfirmClick()
        {
            // Lowers the selected rune's quantity or removes it from the list. selectRune is the
            // same ItemBox object, so when its quantity was above 1 the callback receives it with
            // the lowered quantity.
            runes =     listField.GetSDeleteSelectRuneList();
            
            RemoveSelf();
                
            if( context.onConfirmEvent == null ) return;
            context.onConfirmEvent( runes, selectRune );
        }

        private void OnRuneClick( ItemBox rune, int index )
        {
            // Called both for the automatic first selection and for each click on a different
            // rune.
            this.selectRune = rune;
            
            SetRune();
        }
    }
}
