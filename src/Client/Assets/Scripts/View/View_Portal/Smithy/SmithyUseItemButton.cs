/*
 * Icon slot for an item in use. It shows the item's icon and a hover highlight. Once SetTooltip
 * has been called, a shared tooltip is moved next to the slot and filled with the item while the
 * pointer is over it. Pointer exit hides the highlight and the tooltip and puts the tooltip back
 * at the x position captured in SetTooltip.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithyUseItemButton : MonoBehaviour,  IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image      iconButton;
        [SerializeField] private Image      iconImage;
        [SerializeField] private Image      stateImage;
        [SerializeField] private Sprite      onSprite;

        private UseItemIndicator tooltip;
        /// <summary>
        /// The tooltip's local x at the time SetTooltip was called; used as the offset under IsSP
        /// and as the position restored on exit.
        /// </summary>
        private float               tooltipBaseX;
        
        private bool                isOverButton;
        private bool                isTooltip;
        private ItemBox              item;
        private int                 index;

        public event Action<ItemBox, int> onOverEvent;
        
        
        // = = = = = = = = = = = = = = = = = = = = 
        // 初期化
        // = = = = = = = = = = = = = = = = = = = = 
        void Awake()
        {
            isOverButton =  false;
        }

        public void Setup( ItemBox item, int index )
        {
            this.item =     item;
            this.index =    index;
            
            iconImage.gameObject.SetActive( true );
            // iconId must parse as a long, since long.Parse throws otherwise.
            iconImage.sprite =  SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetItemIconPath( long.Parse( this.item.iconId ) ), BundleCacheLevel.MIN );
            
            // The hover highlight starts hidden.
            stateImage.gameObject.SetActive( false );
        }
        
        /// <summary>
        /// アイテム情報を更新する
        /// </summary>
        /// <param name="item"></param>
        public void UpdateEquipmentData( ItemBox item )
        {
            this.item = item;
            // Only the item and its icon change; index and tooltip stay as they were set.
            iconImage.sprite =  SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetItemIconPath( long.Parse( this.item.iconId ) ), BundleCacheLevel.MIN );
        }
        
        public ItemBox GetItemData()
        {
            return item;
        }

        public void SetTooltip( UseItemIndicator tooltip )
        {
            // Tooltip handling in the pointer handlers turns on only after this call.
            isTooltip = true;
            this.tooltip = tooltip; 
            tooltipBaseX = tooltip.transform.localPosition.x;
        }
        
        // = = = = = = = = = = = = = = = = = = = = 
        // ポインターイベント
        // = = = = = = = = = = = = = = = = = = = = 
        public void OnPointerEnter(PointerEventData eventData)
        {
            if( isOverButton ) return;
            
            stateImage.gameObject.SetActive( true );
            stateImage.sprite = onSprite;
            
            isOverButton = true;

            if( isTooltip )
            {
                tooltip.gameObject.SetActive( true );
                    
                var pos = tooltip.transform.localPosition;

                // The tooltip x steps 41 units per slot index: index 3 gives 123 without IsSP, or
                // the captured base x plus 123 with it.
                if( ConfigService.Instance.General.IsSP() )
                    pos.x = tooltipBaseX + index * 41;
                else
                    pos.x = index * 41;
                
                
                tooltip.transform.localPosition = pos;
                tooltip.SetItem(item); 
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if( !isOverButton ) return;
            
            stateImage.gameObject.SetActive( false );
            isOverButton = false;

            if( isTooltip )
            {
                tooltip.gameObject.SetActive( false );
                // Only x is restored; y and z keep their current values.
                tooltip.transform.localPosition = new Vector3( tooltipBaseX, tooltip.transform.localPosition.y, tooltip.transform.localPosition.z );
            }
        }
    }
}
