namespace Quavibex
{
    using System;
    using UniRx;
    using UnityEngine;
    using Quavibex.Models;

    /// <summary>
    /// 見る項目.
    /// </summary>
    public class GardenViewField : MonoBehaviour
    {  
        /// <summary>
        /// タップボタン.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button m_viewButton;
        
        /// <summary>
        /// Called when [click event].
        /// </summary>
        public event Action onClickEvent;
        
        /// <summary>
        /// Start.
        /// </summary>
        private void Start()
        {
            // タップ
            m_viewButton.OnClickAsObservable().Subscribe(_ => { this.OnClick(); });
        }        

        /// <summary>
        /// Called when [click].
        /// </summary>
        private void OnClick()
        {
            // Raises the event that GardenView subscribes to when it loads; the button
            // subscription made in Start forwards every tap here.
            onClickEvent();
        }        
    }
}
