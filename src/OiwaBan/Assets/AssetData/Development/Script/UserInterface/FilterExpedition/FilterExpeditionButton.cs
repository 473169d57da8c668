/*
 * Drives one filter choice button in an expedition filter list. SetUp stores a FilterExpedition
 * filter type and shows its name. Awake forwards each click of the Unity button to the callback
 * set by SetEventClick, and passes the button itself so the owning view can read GetFilterType and
 * toggle its interactable state. The callback is looked up only at click time, so SetEventClick
 * may run before or after Awake.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FilterExpeditionButton : MonoBehaviour
    {
        [SerializeField]
        private Button mainButton;//押下用ボタンコンポーネント.

        [SerializeField]
        private Text buttonText;//ボタンのテキスト.

        /// <summary>
        /// SetUp indexes FilterExpedition.NameList with this enum's integer value, so value 1 shows
        /// NameList[1]; the list order must follow the enum order.
        /// </summary>
        private FilterExpedition.eFilterType m_filterType;//フィルター種類.

        //フィルターのクリックコールバックデリゲート.
        //////////////////////////////////////////////////////////////////
        private System.Action<FilterExpeditionButton> m_eventClick;
        //////////////////////////////////////////////////////////////////

        /// <summary>
        /// Awake.
        /// </summary>
        void Awake()
        {
            // ボタンが押された時に呼ばれるコールバック.
            mainButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickButton();
            });
        }

        /// <summary>
        /// ボタンの情報をセットアップ.
        /// </summary>
        /// <param name="filterType">Filter type.</param>
        public void SetUp(FilterExpedition.eFilterType filterType)
        {
            //ボタンの情報を作る.
            m_filterType = filterType;

            //ボタンのテキストを作る
            buttonText.text = FilterExpedition.NameList[(int)m_filterType];
        }

        /// <summary>
        /// ボタンの押下状態を更新.
        /// </summary>
        /// <param name="isInteractable"></param>
        public void SetButtonInteractable(bool isInteractable)
        {
            mainButton.interactable = isInteractable;
        }

        /// <summary>
        /// フィルター種類を返す.
        /// </summary>
        public FilterExpedition.eFilterType GetFilterType()
        {
            return m_filterType;
        }

        /// <summary>
        /// クリックイベントをセットする.
        /// </summary>
        /// <param name="eventClick">セットするイベント</param>
        public void SetEventClick(System.Action<FilterExpeditionButton> eventClick)
        {
            m_eventClick = eventClick;
        }

        /// <summary>
        /// クリックイベント発行.
        /// </summary>
        private void OnClickButton()
        {
            // A click with no callback set, or after null was set, is ignored; each SetEventClick
            // replaces the previous listener.
            if (null != m_eventClick)
            {
                m_eventClick(this);
            }
        }
    }
}
