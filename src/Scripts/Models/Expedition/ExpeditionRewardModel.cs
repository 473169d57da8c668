/*
 * Shows one expedition reward and reports pointer hover to whoever registered for it. Setup stores
 * the SuccessPrize and picks the icon. A positive resource number selects one of four inspector
 * sprites and the resource quantity; otherwise the icon is loaded from the asset bundle by icon id
 * and the item quantity is shown. Pointer enter calls the on-mouse handler and passes this
 * component, so the listener can read GetItemName. Pointer exit calls the off-mouse handler, and
 * so does pointer up in SP mode. Handlers come from SetOnMouseEvent and SetOffMouseEvent, and each
 * call replaces the previous handler.
 */
using Quavibex.Models;
using static Quavibex.Models.ExpeditionModel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Quavibex
{
    /// <summary>
    /// 遠征報酬の管理クラス
    /// </summary>
    public class ExpeditionRewardModel : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------

        /// <summary>
        /// アイテム画像
        /// </summary>
        [SerializeField]
        private Image itemImage;

        /// <summary>
        /// 資源1スプライト
        /// </summary>
        [SerializeField]
        private Sprite resource1Sprite;

        /// <summary>
        /// 資源2スプライト
        /// </summary>
        [SerializeField]
        private Sprite resource2Sprite;

        /// <summary>
        /// 資源3スプライト
        /// </summary>
        [SerializeField]
        private Sprite resource3Sprite;

        /// <summary>
        /// 資源4スプライト
        /// </summary>
        [SerializeField]
        private Sprite resource4Sprite;

        /// <summary>
        /// 獲得数テキスト
        /// </summary>
        [SerializeField]
        private Text getCountText;

        /// <summary>
        /// アイテムフレームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject itemOnFrame;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------

        /// <summary>
        /// 報酬情報
        /// </summary>
        private SuccessPrize prize;

        /// <summary>
        /// ツールチップ
        /// </summary>
        private TargetTooltip tooltip;

        /// <summary>
        /// ボタンにマウスオン時の処理
        /// </summary>
        private event Action<ExpeditionRewardModel> m_onMouseEvent;

        /// <summary>
        /// ボタンからマウスオフ時の処理
        /// </summary>
        private event Action m_offMouseEvent;

        /// <summary>
        /// ボタンにマウスオンの有無
        /// </summary>
        private bool m_bOnMouse;

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------

        /// <summary>
        /// 遠征報酬クラスのセットアップ
        /// </summary>
        public void Setup(SuccessPrize prize)
        {
            // GetItemName reads this field, so it depends on Setup having run first; before that
            // prize is null.
            this.prize = prize;
            Sprite itemIcon = null;
            tooltip = tooltip;
            // A positive resourceNumber marks a resource reward. Zero or a negative value takes
            // the item branch, which loads the icon by iconId.
            if (this.prize.resourceNumber > 0)
            {
                // Numbers 1–4 map to the four sprites in order. Any other positive number, for
                // example 7, falls to default and shows the resource 1 sprite.
                switch (this.prize.resourceNumber)
                {
                    case 1:
                        itemIcon = this.resource1Sprite;
                        break;
                    case 2:
                        itemIcon = this.resource2Sprite;
                        break;
                    case 3:
                        itemIcon = this.resource3Sprite;
                        break;
                    case 4:
                        itemIcon = this.resource4Sprite;
                        break;
                    default:
                        itemIcon = this.resource1Sprite;
                        break;
                }
                // The quantity is shown as a plain integer, for example 150 becomes "150".
                getCountText.text = string.Format("{0}", this.prize.resourceQuantity.ToString());
            }
            else
            {
                // iconId is a string parsed to long before the path is built. long.Parse throws on
                // an empty or non-numeric string.
                itemIcon = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.prize.iconId)));
                // Item rewards show itemQuantity, not resourceQuantity.
                getCountText.text = string.Format("{0}", this.prize.itemQuantity.ToString());
            }

            // If the asset load returns null, the image keeps whatever sprite it already had.
            if (itemIcon != null)
            {
                itemImage.sprite = itemIcon;
            }
        }

        /// <summary>
        /// Returns the prize's itemName whichever branch Setup took.
        /// </summary>
        public string GetItemName()
        {
            return prize.itemName;
        }

        ////-------------------------------------------------
        // Interface Methods
        //-------------------------------------------------
        /// <summary>
        /// ボタンにポインタが重なった時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // No handler exists until SetOnMouseEvent is called. Passing this lets the listener
            // tell which reward is hovered.
            if (this.m_onMouseEvent != null)
            {
                this.m_onMouseEvent(this);
            }
        }

        /// <summary>
        /// ボタンから、ポインタが立ち去る動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // Calls the off-mouse handler, if one is registered, each time the pointer leaves.
            if (this.m_offMouseEvent != null)
            {
                this.m_offMouseEvent();
            }
        }

        /// <summary>
        /// ボタンから、ポインタが離れた時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // sp mode only
            if (!ConfigService.Instance.General.IsSP())
            {
                // Outside SP mode only pointer exit ends the hover. In SP mode, releasing the
                // pointer also calls the off-mouse handler.
                return;
            }

            if (this.m_offMouseEvent != null)
            {
                this.m_offMouseEvent();
            }
        }

        /// <summary>
        /// ボタンにマウスオンされたときのイベント登録
        /// </summary>
        /// <param name="onMouseEvent"></param>
        public void SetOnMouseEvent(Action<ExpeditionRewardModel> onMouseEvent)
        {
            // Plain assignment replaces any earlier handler instead of adding to it. Passing null
            // turns the hover callback off.
            this.m_onMouseEvent = onMouseEvent;
        }

        /// <summary>
        /// ボタンからマウスオフされたときのイベント登録
        /// </summary>
        /// <param name="offMouseEvent"></param>
        public void SetOffMouseEvent(Action offMouseEvent)
        {
            // Replaces any earlier off handler. OnPointerExit and OnPointerUp in SP mode both call
            // it.
            this.m_offMouseEvent = offMouseEvent;
        }
    }
}
