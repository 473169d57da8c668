/*
 * Shows either the PC header or the SP header, chosen once in Start from the configuration.
 * Notification and button calls are then forwarded to the chosen header.
 */
using System;
using UnityEngine;

namespace Quavibex
{
    public class Header : MonoBehaviour
    {
        #region Public Variables
        public Action closeOptionEvent;
        public Action closeWindowEvent;
        #endregion

        [SerializeField] private HeaderPlatform _headerPc;
        [SerializeField] private HeaderPlatform _headerSp;

        private HeaderPlatform _headerPlatform;

        #region MonoBehaviour Methods
        private void Start()
        {
            _headerPc.gameObject.SetActive(false);
            _headerSp.gameObject.SetActive(false);

            // Both headers are hidden first so that only the chosen one stays active.
            // UpdateNotification and SetButtonEnabled rely on this field, so Start must run before
            // they are called.
            _headerPlatform = ConfigService.Instance.General.IsSP() ? _headerSp : _headerPc;
            _headerPlatform.gameObject.SetActive(true);
            _headerPlatform.Init();
        }
        #endregion

        #region Public Methods
        public void UpdateNotification()
        {
            _headerPlatform.UpdateNotification();
        }

        public void SetButtonEnabled(bool isButton)
        {
            _headerPlatform.SetButtonEnabled(isButton);
        }

        /// <summary>
        /// Always drives the SP header, even when the PC header is the active one.
        /// </summary>
        public void ShowNormalHeader()
        {
            _headerSp.ShowNormalHeader();
        }

        public void ShowSimpleHeader(string title)
        {
            _headerSp.ShowSimpleHeader(title);
        }
        #endregion
    }
}
