/*
 * Opens the inventory window in one of two modes chosen by the context's boosterType. With
 * boosterType 0, all five tabs are registered, each tab button opens its tab through OpenTab, and
 * context.tab picks the first tab. With any other value, the other four tabs are hidden and only
 * the booster tab loads gacha items for that generation. In that mode, picking an item calls
 * OnDelegateClose, which passes it to the caller and removes the view. In both modes, the close
 * button runs the caller's return callback and then removes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Quavibex
{
    public class InventoryView : ViewBase
    {
        public class Context : ViewContext
        {
            /// <summary>
            /// Starting tab for OpenTab: 0 to 2 open the equipment tab on a given part; 3 to 7 open
            /// equipment, materials, supplies, furniture or booster.
            /// </summary>
            public int tab;
            public OnCloseWindow closeWindow;
            public int boosterType;
            /// <summary>
            /// Defaults to an empty action so OnReturnClick can invoke it without a null check.
            /// </summary>
            public OnReturnWindow returnWindow = () => { };
        }

        public delegate void OnCloseWindow( JsonObject Item );

        public delegate void OnReturnWindow();

        /// <summary>
        /// Set only in booster mode, from Context.closeWindow; OnDelegateClose checks it for null.
        /// </summary>
        private OnCloseWindow m_onCloseWindow;

        /// <summary>
        /// ウィンドウを閉じたときのデリゲートメソッド
        /// </summary>
        private OnReturnWindow onReturnWindow;

        [SerializeField]
        private InventoryTab equipmentTab;

        [SerializeField]
        private InventoryTab materialTab;

        [SerializeField]
        private InventoryTab supplyTab;

        [SerializeField]
        private InventoryTab furnitureTab;

        [SerializeField]
        private InventoryTab boosterTab;

        /// <summary>
        /// Filled only when boosterType is 0; in booster mode it stays empty and OpenTab is never
        /// called.
        /// </summary>
        private List<InventoryTab> tabs = new List<InventoryTab>();

        private InventoryTab selectedTab;

        [SerializeField]
        private ItemCount itemCount;

        [SerializeField]
        private Button closeButton;

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            /* SE Load */
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10670001" });
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10690001" });
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10740001" });

            var context = viewLoadEvent.GetContext<Context>();

            if( context.boosterType == 0 )
            {
                this.tabs.Add( this.equipmentTab );
                this.tabs.Add( this.materialTab );
                this.tabs.Add( this.supplyTab );
                this.tabs.Add( this.furnitureTab );
                this.tabs.Add( this.boosterTab );

                // Buttons pass 3 to 7 rather than 0 to 2, so opening the equipment tab by click
                // keeps whatever part is already in EquipmentTab.selectedPart.
                this.equipmentTab.Button.OnClickAsObservable()
                    .Where( _ => this.selectedTab != this.equipmentTab )
                    .Subscribe( _ => this.OpenTab( 3 ) );
                this.materialTab.Button.OnClickAsObservable()
                    .Where( _ => this.selectedTab != this.materialTab )
                    .Subscribe( _ => this.OpenTab( 4 ) );
                this.supplyTab.Button.OnClickAsObservable()
                    .Where( _ => this.selectedTab != this.supplyTab )
                    .Subscribe( _ => this.OpenTab( 5 ) );
                this.furnitureTab.Button.OnClickAsObservable()
                    .Where( _ => this.selectedTab != this.furnitureTab )
                    .Subscribe( _ => this.OpenTab( 6 ) );
                this.boosterTab.Button.OnClickAsObservable()
                    .Where( _ => this.selectedTab != this.boosterTab )
                    .Subscribe( _ => this.OpenTab( 7 ) );

                // Example: context.tab 1 sets EquipmentTab.selectedPart to 1 and selects the
                // equipment tab.
                this.OpenTab( context.tab );
            }
            else
            {
                this.equipmentTab.HideTab();
                this.materialTab.HideTab();
                this.supplyTab.HideTab();
                this.furnitureTab.HideTab();
                this.boosterTab.SetBoosterType( context.boosterType );
                this.selectedTab = this.boosterTab;
                this.selectedTab.SelectTab();
                this.m_onCloseWindow = context.closeWindow;
                // The booster field is typed as InventoryTab, so the BoosterTab component is
                // fetched from the same object to reach GetGachaItemsAll.
                this.StartCoroutine( this.boosterTab.GetComponent<BoosterTab>().GetGachaItemsAll( context.boosterType, this.OnDelegateClose ) );
            }

            this.onReturnWindow = context.returnWindow;
            this.closeButton.OnClickAsObservable()
                .Subscribe( _ => this.OnReturnClick() );

            yield break;
        }

        private void OpenTab( int tab )
        {
            // Every registered tab is released first, so only the chosen one ends up selected.
            this.tabs.ForEach( i => i.ReleaseTab() );
            // A tab value outside 0 to 7 leaves selectedTab as it was.
            switch( tab )
            {
                case 0: // Weapons
                    EquipmentTab.selectedPart = 0;
                    this.selectedTab = this.equipmentTab;
                    break;
                case 1: // Protectors
                    EquipmentTab.selectedPart = 1;
                    this.selectedTab = this.equipmentTab;
                    break;
                case 2: // Accessories
                    EquipmentTab.selectedPart = 2;
                    this.selectedTab = this.equipmentTab;
                    break;
                case 3: // Equipments
                    this.selectedTab = this.equipmentTab;
                    break;
                case 4: // Materials
                    this.selectedTab = this.materialTab;
                    break;
                case 5: // DailyConsumables
                    this.selectedTab = this.supplyTab;
                    break;
                case 6: // Furnitures
                    this.selectedTab = this.furnitureTab;
                    break;
                case 7: // Booster
                    this.selectedTab = this.boosterTab;
                    break;
            }
            this.selectedTab.SelectTab();
        }

        private void OnReturnClick()
        {
            // The caller's callback runs before the view is removed.
            this.onReturnWindow();
            this.RemoveSelf();
        }

        private void OnDelegateClose(JsonObject item)
        {
            // The picked item goes to the caller first; the view is removed even when no callback
            // was given.
            if(this.m_onCloseWindow != null)
                this.m_onCloseWindow( item );

            this.RemoveSelf();
        }
    }
}
