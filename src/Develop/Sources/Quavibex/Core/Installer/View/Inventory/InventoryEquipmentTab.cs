/*
 * Runs the equipment tab, which has three part buttons for weapon, protector and accessory and
 * reloads the list for the chosen part. The static selectedPart holds the current part for every
 * instance. InventoryView.OpenTab also sets it before selecting this tab. Each part button sets
 * selectedPart and calls Select, which updates the three button sprites and starts GetEquipments
 * for that part.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

namespace Quavibex
{
    public class EquipmentTab : InventoryTab
    {
        [SerializeField]
        private ExtractPartFromEquipments weaponButton;

        [SerializeField]
        private ExtractPartFromEquipments protectorButton;

        [SerializeField]
        private ExtractPartFromEquipments accessoryButton;

        /// <summary>
        /// 0 is weapon, 1 protector, 2 accessory; being static, it keeps its value after this tab
        /// is destroyed and is shared by every EquipmentTab.
        /// </summary>
        public static int selectedPart;

        private void Start()
        {
            // The Where filter drops clicks on the part already shown, so that part is not
            // requested again.
            this.weaponButton.Button.OnClickAsObservable()
                .Where( _ => ! ( selectedPart == 0 ) )
                .Subscribe(
                    _ =>
                    {
                        selectedPart = 0;
                        this.Select();
                    }
                );
            this.protectorButton.Button.OnClickAsObservable()
                .Where( _ => ! ( selectedPart == 1 ) )
                .Subscribe(
                    _ =>
                    {
                        selectedPart = 1;
                        this.Select();
                    }
                );
            this.accessoryButton.Button.OnClickAsObservable()
                .Where( _ => ! ( selectedPart == 2 ) )
                .Subscribe(
                    _ =>
                    {
                        selectedPart = 2;
                        this.Select();
                    }
                );
        }

        public override void Select()
        {
            // Asks the background to hide its item info field before the list is reloaded.
            this.background.HideItemInfoField( true );
            switch (selectedPart)
            {
                case 1:
                    this.weaponButton.Release();
                    this.protectorButton.Select();
                    this.accessoryButton.Release();
                    break;
                case 2:
                    this.weaponButton.Release();
                    this.protectorButton.Release();
                    this.accessoryButton.Select();
                    break;
                // Any value other than 1 or 2 highlights the weapon button, while GetEquipments
                // still receives the raw value.
                case 0:
                default:
                    this.weaponButton.Select();
                    this.protectorButton.Release();
                    this.accessoryButton.Release();
                    break;
            }


            base.StartCoroutine( this.GetEquipments( selectedPart ) );
        }

        private IEnumerator GetEquipments(int part = 0)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();
            yield return rpc.CallWait( Quavibex.Commands.EquipmentBox.GetEquipmentsAtPart( part, true, true ), response );

            if( response.result.IsPrimitive )
            {
                SingletonComponent<ErrorService>.Instance.ShowError( -1, "所持装備取得エラー" );
                yield break;
            }
            // Parts other than 0 and 1 take the accessory label and limit; for example, part 1
            // gives the protector label and maxArmorCount.
            string categoryName = part == 0 ? "武器" : part == 1 ? "防具" : "装飾";
            int maxCount = part == 0 ? SingletonComponent<UserService>.Instance.status.maxWeaponCount : part == 1 ? SingletonComponent<UserService>.Instance.status.maxArmorCount : SingletonComponent<UserService>.Instance.status.maxAccessoryCount;
            this.background.Initialize( response.result.collection, categoryName, maxCount );
        }
    }
}
