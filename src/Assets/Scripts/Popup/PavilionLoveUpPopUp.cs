/*
 * Shows a card's affection before and after an increase, and on the close button removes itself
 * before running the caller's close callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// あずまや親愛度アップポップ
    /// </summary>
    public class PavilionLoveUpPopUp : ViewBase
    {
        [SerializeField] private Text beforeLoveText;
        [SerializeField] private Text afterLoveText;
        [SerializeField] private Button closeButton;

        public delegate void OnCloseEvent();

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public Models.Love love;
        }
        private Context context;

        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            Models.Love love = this.context.love;
            // The before value is derived by subtracting the gain from the current value. For
            // example, cardLove 120 with addValue 20 shows 100 before and "120(+20)" after, with
            // the gain coloured.
            this.beforeLoveText.text = (love.cardLove - love.addValue).ToString();
            this.afterLoveText.text = string.Format("{0}(<color=#7354D2FF>+{1}</color>)", love.cardLove.ToString(), love.addValue.ToString());
            yield break;
        }

        /// <summary>
        /// 閉じるボタンが押されたら
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }
    }
}
