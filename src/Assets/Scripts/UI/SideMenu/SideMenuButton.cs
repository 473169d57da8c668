/*
 * Lets the player drag or tap a handle to move the SideMenu's SuperMenu panel. Each drag delta
 * moves the panel directly, scaled by 1.1. Crossing a threshold during the drag (local X at or
 * past -348 when closed, at or below 412 when open) hands off to OpenSuperMenu or CloseSuperMenu
 * and clears isMove, so later drag events are ignored. On release, a large last-frame delta
 * decides the direction; otherwise the panel's position against the same thresholds does. Init
 * must run before any pointer event, since every handler reads sideMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    /// <summary>
    /// ドラッグ操作対象となるボタンのスクリプト
    /// </summary>
    public class SideMenuButton : Selectable, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>親クラス</summary>
        private SideMenu sideMenu;
        /// <summary>移動中かどうかのフラグ</summary>
        private bool isMove;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sideMenu">親クラス</param>
        public void Init(SideMenu sideMenu)
        {
            this.sideMenu = sideMenu;
        }

        /// <summary>
        /// ドラッグ開始時の処理
        /// </summary>
        /// <param name="pointerEventData">ドラッグイベントの情報</param>
        public void OnBeginDrag(PointerEventData pointerEventData)
        {
            // OnDrag and OnEndDrag do nothing once this is cleared, and OnPointerClick ignores
            // taps while it is set.
            isMove = true;

            RectTransform superRect = sideMenu.superMenu.GetComponent<RectTransform>();
            // 1.1fの数字は、SuperMenuの幅に引きずられてしまうのを防ぐための調整。この数字を大きくしていくと追従率をあげれる。
            superRect.position += new Vector3(pointerEventData.delta.x * 1.1f, 0, 0);
        }

        /// <summary>
        /// ドラッグ中の処理
        /// </summary>
        /// <param name="pointerEventData">ドラッグイベントの情報</param>
        public void OnDrag(PointerEventData pointerEventData)
        {
            if (!isMove)
            {
                return;
            }

            RectTransform superRect = sideMenu.superMenu.GetComponent<RectTransform>();
            // 1.1fの数字は、SuperMenuの幅に引きずられてしまうのを防ぐための調整。この数字を大きくしていくと追従率をあげれる。
            superRect.position += new Vector3(pointerEventData.delta.x * 1.1f, 0, 0);

            // 基準位置を切ったときはそのまま開く
            if (!sideMenu.isOpen)
            {
                // 閉じているとき
                // ドラッグ距離が外に出すぎないよう、X軸でチェックしてメニューを開く
                if (!(sideMenu.superMenu.gameObject.transform.localPosition.x < -348.0f))
                {
                    sideMenu.OpenSuperMenu();
                    isMove = false;
                    return;
                }
            }
            // For example, open at 512, dragging left to 400 passes the "not above 412" test and
            // starts the close tween.
            if (sideMenu.isOpen)
            {
                // 開いているとき
                // ドラッグ距離が内に入りすぎないよう、X軸でチェックしてメニューを閉じる
                if (!(sideMenu.superMenu.gameObject.transform.localPosition.x > 412.0f))
                {
                    sideMenu.CloseSuperMenu();
                    isMove = false;
                    return;
                }
            }

            // 超えるときはガタッとならないようにクランプ
            if (sideMenu.superMenu.gameObject.transform.localPosition.x > SideMenu.Constants.OpenPositionX)
            {
                sideMenu.superMenu.gameObject.transform.localPosition = new Vector3(SideMenu.Constants.OpenPositionX, 0.0f, 0.0f);

            }
            if (sideMenu.superMenu.gameObject.transform.localPosition.x < SideMenu.Constants.ClosePositionX)
            {
                sideMenu.superMenu.gameObject.transform.localPosition = new Vector3(SideMenu.Constants.ClosePositionX, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// ドラッグ終了時の処理
        /// </summary>
        /// <param name="pointerEventData">ドラッグイベントの情報</param>
        public void OnEndDrag(PointerEventData pointerEventData)
        {
            if (!isMove)
            {
                return;
            }
            
            isMove = false;

            // 移動量が10より大きい場合は加速度的にメニューを開く
            if (pointerEventData.delta.x > 10)
            {
                sideMenu.OpenSuperMenu();
                return;
            }

            // 移動量が-10未満だった場合は加速度的にメニューを閉じる
            if (pointerEventData.delta.x < -10)
            {
                sideMenu.CloseSuperMenu();
                return;
            }

            // 移動量が小さい場合、止めた位置で開くか閉じるか判定する
            if (sideMenu.isOpen)
            {
                 // メニューが開いている状態だった場合
                 if (sideMenu.superMenu.gameObject.transform.localPosition.x >= 412.0f)
                {
                    // 一定の位置以上に移動していたらメニューを開く
                    sideMenu.OpenSuperMenu();
                }
                else
                {
                    // 一定の位置以上に移動していなかったらメニューを閉じる
                    sideMenu.CloseSuperMenu();
                }
            }
            else
            {
                // メニューが閉じている状態だった場合
                 if (sideMenu.superMenu.gameObject.transform.localPosition.x >= -348.0f)
                {
                    // 一定の位置以上に移動していたらメニューを開く
                    sideMenu.OpenSuperMenu();
                }
                else
                {
                    // 一定の位置以上に移動していなかったらメニューを閉じる
                    sideMenu.CloseSuperMenu();
                }
            }
        }

        /// <summary>
        /// タップされたらメニューを開くように
        /// </summary>
        /// <param name="pointerEventData">タップイベントの情報</param>
        public void OnPointerClick(PointerEventData pointerEventData)
        {
            if(isMove)
            {
                return;
            }

            // A tap toggles the menu based on isOpen, which still holds the old state while a
            // slide is in progress.
            if (sideMenu.isOpen)
            {
                sideMenu.CloseSuperMenu();
            }
            else
            {
                sideMenu.OpenSuperMenu();
            }
        }
    }
}
