using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// ヘッダー.
    /// </summary>
    public class SubResource : MonoBehaviour
    {
        #region Serialize

        /// <summary>
        /// PC用.
        /// </summary>
        [SerializeField]
        private SubResourcePlatform _headerPc;

        /// <summary>
        /// SP用.
        /// </summary>
        [SerializeField]
        private SubResourcePlatform _headerSp;

        #endregion

        /// <summary>
        /// 対象のレイアウト.
        /// </summary>
        private SubResourcePlatform _headerPlatform;

        /// <summary>
        /// マジック購入戻るを押すボタン.
        /// </summary>
        public Action onBuyMagicEvent = () => { };

        #region Unity's functions

        /// <summary>
        /// スタート.Unity.
        /// </summary>
        private void Start()
        {
            // Both layouts are hidden first, so only the one chosen below ends up active.
            _headerPc.gameObject.SetActive(false);
            _headerSp.gameObject.SetActive(false);
            // The SP layout is used when the config reports SP. Every other case gets the PC
            // layout.
            _headerPlatform = ConfigService.Instance.General.IsSP() ? _headerSp : _headerPc;
            _headerPlatform.gameObject.SetActive(true);
            // Only the active layout is wired, so a close event from the hidden one is never
            // forwarded.
            _headerPlatform.onBuyMagicEvent += this.OnClickBuyPopUpCloseButton;
        }

        #endregion

        /// <summary>
        /// マジック購入画面の「戻る」ボタンを押したときに発火するイベント.
        /// This event will be fired when the Back-Button is clicked in the PopUp View of Buying Magics.
        /// </summary>
        private void OnClickBuyPopUpCloseButton()
        {
            // The field starts as an empty delegate, so this call works with no subscriber.
            // Assigning null to it would make the call throw.
            onBuyMagicEvent();
        }
    }
}
