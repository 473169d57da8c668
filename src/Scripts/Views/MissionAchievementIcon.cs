/*
 * Shows a mission's achievement state as one of three sprites on a button: sprite 1 when not
 * attained, sprite 3 with the button enabled when attained but not confirmed, and sprite 2 when
 * attained and confirmed. Only the attained but unconfirmed state makes the button clickable. A
 * click goes to the single handler set by SetEventClick, which is looked up at click time, so it
 * may be set before or after Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionAchievementIcon : MonoBehaviour
    {
        /// <summary>アイコン画像１</summary>
        [SerializeField]
        private Sprite achievement1Sprite;
        /// <summary>アイコン画像２</summary>
        [SerializeField]
        private Sprite achievement2Sprite;
        /// <summary>アイコン画像３</summary>
        [SerializeField]
        private Sprite achievement3Sprite;
        /// <summary>アイコン部</summary>
        [SerializeField]
        private Button iconButton;
        /// <summary>現状達成回数テキスト</summary>
        [SerializeField]
        private Text keepCountText;
        /// <summary>最終達成回数テキスト</summary>
        [SerializeField]
        private Text needCountText;

        private event Action m_eventClick;

        void Awake()
        {
            // Disabled by default so that only Setup's unconfirmed branch makes it clickable.
            iconButton.enabled = false;
        }

        /// <summary>
        /// アイコン取得処理
        /// </summary>
        /// <param name="isAttained">達成判定</param>
        /// <param name="isConfirmed">達成未確認判定</param>
        public void Setup(bool isAttained, bool isConfirmed)
        {
            if (!isAttained)
            {
                this.iconButton.image.sprite = achievement1Sprite;
            }
            else
            {
                if (!isConfirmed)
                {
                    this.iconButton.image.sprite = achievement3Sprite;
                    this.iconButton.enabled = true;
                    this.iconButton.OnClickAsObservable().Subscribe(_ =>
                    {
                        this.OnClickButton();
                    });
                }
                else
                {
                    this.iconButton.image.sprite = achievement2Sprite;
                }
                // Attained missions show no counts, overwriting anything SetCount wrote before
                // Setup.
                this.keepCountText.text = string.Empty;
                this.needCountText.text = string.Empty;
            }
        }

        /// <summary>
        /// 回数情報設定
        /// </summary>
        /// <param name="keepCount">現状達成回数</param>
        /// <param name="needCount">最終達成回数</param>
        public void SetCount(Int64 keepCount, Int64 needCount)
        {
            this.keepCountText.text = keepCount.ToString();
            this.needCountText.text = needCount.ToString();
        }

        /// <summary>
        /// クリックイベント渡し
        /// </summary>
        public void SetEventClick(System.Action eventClick)
        {
            // Assignment replaces any earlier handler rather than adding to it.
            this.m_eventClick = eventClick;
        }

        /// <summary>
        /// クリック処理
        /// </summary>
        private void OnClickButton()
        {
            // With no handler set, a click does nothing.
            if (null != this.m_eventClick)
            {
                this.m_eventClick.Invoke();
            }
        }
    }
}
