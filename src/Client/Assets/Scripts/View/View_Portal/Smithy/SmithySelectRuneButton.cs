/*
 * One rune slot in the rune list. It shows the rune's icon and count, a hover highlight and a
 * selected frame, and forwards clicks with its index and selection state to the owning list. The
 * list drives selection through SetSelectButton and SetUnSelectButton. A selected slot is made
 * non-interactable and ignores pointer hover, and the one stateImage carries both the hover sprite
 * and the selected sprite.
 */
using System;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithySelectRuneButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Button     runeButton;
        [SerializeField] private Image      runeImage;
        [SerializeField] private Image      stateImage;
        

        [SerializeField] private Sprite     onSprite;
        [SerializeField] private Sprite     selectSprite;
        
        [SerializeField] private Text       countText;

        private ItemBox      rune;
        private int         index;
        
        private bool        isSelect;       // 選択されているか
        private bool        isOverButton;   // マウスがボタン上にあるか
        private bool        isOnButton;     // ボタンが出現しているかどうか


        public event Action<ItemBox,int,bool> onClickRuneEvent;


        private void Awake( )
        {
            isSelect =      false;

            // Registered in Awake, which Unity runs on Instantiate, so the subscription exists
            // before the list calls Setup.
            runeButton.OnClickAsObservable().Subscribe(_ =>
				OnRuneClick()
			);
        }

        public void Setup( ItemBox rune, int index )
        {
            this.rune =       rune;
            this.index = index;

            // With a null rune the count text and icon keep their prefab values.
            if( this.rune == null )
                return;
                
            countText.text =    string.Format( "{0}", rune.quantity.ToString() );
            runeImage.sprite =  SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetRuneIconPath( long.Parse( this.rune.iconId ) ), BundleCacheLevel.MIN );
        }

        public ItemBox GetRune( )
        {
            return this.rune;
        }
        
        // = = = = = = = = = = = = = = = = = = = = 
        // 選択されるとき、されていない時の処理
        // = = = = = = = = = = = = = = = = = = = = 
        /// <summary>
        /// ボタンの状態を選択させます
        /// </summary>
        public void SetSelectButton()
        {
            // 選択中は処理を抜ける
            if( isSelect ) return;
            
            // Once selected the button is non-interactable, so it cannot be clicked again until
            // SetUnSelectButton.
            isSelect = true;

            stateImage.gameObject.SetActive( true );
            stateImage.sprite = selectSprite;
            
            SetInactive();
        }

        /// <summary>
        /// ボタンの状態を未選択状態にします
        /// </summary>
        public void SetUnSelectButton()
        {
            // 未選択中は処理を抜ける
            if( !isSelect ) return;
            
            isSelect =      false;
            // The hover flag is cleared along with the selection, so the next pointer enter shows
            // the hover sprite again.
            isOverButton =  false;
            
            stateImage.gameObject.SetActive( false );
            
            SetActivity();
        }
        
        /// <summary>
        /// ボタンを押せる状態にする
        /// </summary>
        public void SetActivity()
        {
            runeButton.interactable = true;
        }

        /// <summary>
        /// ボタンを押せない状態にする
        /// </summary>
        public void SetInactive()
        {
            runeButton.interactable = false;
        }
        
        // = = = = = = = = = = = = = = = = = = = = 
        // コールバック
        // = = = = = = = = = = = = = = = = = = = = 
        private void OnRuneClick()
        {
            if( onClickRuneEvent == null ) return;
            // isSelect is passed so the list can ignore clicks on the current selection.
            onClickRuneEvent( rune, index, isSelect );
        }


        // = = = = = = = = = = = = = = = = = = = = 
        // ポインターイベント
        // = = = = = = = = = = = = = = = = = = = = 
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover does nothing on a selected slot, so its selected frame is not replaced.
            if( isSelect ) return;
            if( isOverButton ) return;
            
            stateImage.gameObject.SetActive( true );
            stateImage.sprite = onSprite;
            isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if( isSelect ) return;
            if( !isOverButton ) return;
            
            stateImage.gameObject.SetActive( false );
            isOverButton = false;
        }

        // スマホだけ
        public void OnPointerUp(PointerEventData eventData)
        {
            // Applies only under the IsSP config: releasing the pointer removes the hover
            // highlight the same way pointer exit does.
            if( !ConfigService.Instance.General.IsSP()) return;
            if( isSelect ) return;
            if( !isOverButton ) return;
            
            stateImage.gameObject.SetActive( false );
            isOverButton = false;
        }
    }
}
