/*
 * Drives one report entry in the smithing information list. It shows the report message, raises
 * onClickEvent with that report when its button is clicked, and shows a highlight image while the
 * pointer is over it. Setup must run before a click for the event to carry a report.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using static Quavibex.Models.HomeReport;

namespace Quavibex
{
    public class InformationModel : MonoBehaviour,
                                    IPointerEnterHandler,
                                    IPointerExitHandler
    {
        /// <summary>
        /// インフォメーション開く時のボタン
        /// </summary>
        [SerializeField]
        private Button infotmationButton;

        /// <summary>
        /// 報告書メッセージ
        /// </summary>
        [SerializeField]
        private Text messageText;

        /// <summary>
        /// ボタンを触っているときに表示される画像
        /// </summary>
        [SerializeField]
        private Image imageObject;

        /// <summary>
        /// ボタンを触っているかどうか
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// 報告書情報
        /// </summary>
        private Report report;

        public event System.Action<Report> onClickEvent;

        private void Awake()
        {
            // The flag makes enter and exit idempotent, so a repeated enter or exit event does not
            // toggle the image again.
            isOverButton = false;
            infotmationButton.OnClickAsObservable().
                Subscribe(_ =>
                {
                    this.OnClick();
                });
        }

        public void Setup(Report report)
        {
            this.report = report;
            messageText.text = this.report.message;
        }
        private void OnClick()
        {
            if( onClickEvent != null )
            {
                // Subscribers receive the report stored by the latest Setup call.
                onClickEvent( report );
            }
        }
        public void OnPointerEnter( PointerEventData eventData )
        {
            if( isOverButton ){ return; }
            imageObject.gameObject.SetActive( true );
            isOverButton = true;
        }
        public void OnPointerExit( PointerEventData eventData )
        {
            if( ! isOverButton ){ return; }
            imageObject.gameObject.SetActive( false );
            isOverButton = false;
        }
    }
}
