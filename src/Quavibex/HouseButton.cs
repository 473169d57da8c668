namespace Quavibex
{
    using System;
    using UniRx;
    using UnityEngine;
    using Quavibex.Models;

    /// <summary>
    /// 家ボタン.
    /// </summary>
    public class HouseButton : MonoBehaviour
    {
        /// <summary>
        /// クリックボタン.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button m_button;

        /// <summary>
        /// データ.
        /// </summary>
        private FacilityBuilding m_info;

        /// <summary>
        /// クリックイベントハンドラー.
        /// </summary>
        public event Action<FacilityBuilding> onClickEvent;

        /// <summary>
        /// Start.
        /// </summary>
        private void Start()
        {
            // クリック
            m_button.OnClickAsObservable().Subscribe(_ => { this.OnClick(); });
        }
        
        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="info">施設情報.</param>
        public void Setup(Quavibex.Models.FacilityBuilding info)
        {
            // Must be called before the first click, otherwise the handler receives the null
            // m_info.
            m_info = info;
        }
        
        /// <summary>
        /// Called when [click].
        /// </summary>
        private void OnClick()
        {
            // Passes the building stored by the last Setup call to every subscriber.
            onClickEvent(m_info);
        }
    }
}
