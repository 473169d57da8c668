/*
 * Shows one quest target on the result screen with its description, an achievement image and an
 * achievement animation. Awake starts loading the animation and hides the image, so both are in
 * place before the view calls Setup on a fresh instance; the load callback sets isLoad and stops
 * the movie. StartAchievementMove plays the animation once, but only after loading, and returns
 * false until then so the view can retry each frame. Hover, release in SP mode and click are
 * forwarded to callbacks the view registers. The enter callback receives this frame so the view
 * can read its target and position.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// 討伐戦リザルトの指定のクラス
    /// </summary>
    public class QuestResultTargetFrame : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// 対象説明テキスト
        /// </summary>
        [SerializeField]
        Text targetText;
        /// <summary>
        /// 達成を知らせる画像
        /// </summary>
        [SerializeField]
        private GameObject achivementImage;
        [SerializeField]
        private UILWFPlayer achivementLwf;

        [SerializeField]
        private Button iconButton;
        /// <summary>
        /// マウスオンのイベント
        /// </summary>
        event Action<QuestResultTargetFrame> m_onMouseEvent;
        /// <summary>
        /// マウスオフのイベント
        /// </summary>
        event Action m_offMouseEvent;

        /// <summary>
        /// クリック時のイベント
        /// </summary>
        event Action m_eventClick;

        /// <summary>
        /// アチーブメントのロードが終了したか
        /// </summary>
        bool isLoad;
        
        /// <summary>
        /// 達成の演出を再生したか
        /// </summary>
        bool isPlay;

        QuestFinish.Target target;
        int m_index;

        private void Awake()
        {
            isPlay = false;

            achivementLwf.Load((Board) => OnLoadLwfPlayer(Board));

            // Hidden by default; the view shows it only for targets cleared in an earlier run.
            achivementImage.SetActive(false);
        }

        public void Setup(QuestFinish.Target target)
        {
            this.target = target;
            targetText.text = target.targetDescription;

			// The click subscription is made here, so each Setup call adds one more; calling Setup
			// twice would invoke the click callback twice per click.
			iconButton.OnClickAsObservable()
					  .Subscribe(_=> OnClickButton());
        }

        public QuestFinish.Target GetTarget()
        {
            return target;
        }

        /// <summary>
        /// ランキングを表示から紐づけしたインデックスを設定します
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetupIndex(int index)
        {
            m_index = index;
        }

        public int GetIndex()
        {
            return m_index;
        }


        public bool CheckAchievement()
        {
            // Any positive targetClear counts as achieved, whether the target was cleared this run
            // or earlier; zero or a negative value means not achieved.
            bool isAchievement = false;
            //クリアしているとき
            if (0 < target.targetClear)
            {
                isAchievement = true;
            }

            return isAchievement;
        }


        public bool StartAchievementMove()
        {
            //ロードが完了したら演出再生
            if (isLoad && !isPlay)
            {
                //演出再生
                achivementLwf.Play();
                // After the first successful play, later calls return true without replaying the
                // movie.
                isPlay = true;
            }

            return isPlay;
        }

        public void SetUpAchievement()
        {
            // Shows the image without playing the animation; the view does this for targets
            // cleared before this run.
            achivementImage.SetActive(true);
        }


        /// <summary>
        /// マウスオンのイベント登録
        /// </summary>
        /// <param name="onMouseEvent">On mouse event.</param>
       public void SetOnMouseEvent(Action<QuestResultTargetFrame> onMouseEvent)
        {
            // Replaces any earlier handler. The view passes its tooltip handler, which reads
            // GetTarget().tooltip from this frame.
            m_onMouseEvent = onMouseEvent;
        }

        /// <summary>
        /// マウスオフのイベントを登録
        /// </summary>
        /// <param name="offMouseEvent">Off mouse event.</param>
       public void SetOffMouseEvent(Action offMouseEvent)
        {
            m_offMouseEvent = offMouseEvent;
        }

        /// <summary>
        /// マウスオンのイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_onMouseEvent != null)
            {
                m_onMouseEvent(this);
            }
        }

        /// <summary>
        /// マウスオフのイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_offMouseEvent != null)
            {
                m_offMouseEvent();
            }
        }
        /// <summary>
        /// ドラッグ終了イベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            //SPモード以外では何もしない
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            // Only in SP mode does a pointer release hide the tooltip the way a pointer exit
            // would.
            if (m_offMouseEvent != null)
            {
                m_offMouseEvent();
            }
        }

        /// <summary>
        /// ロードが終了したら呼ばれる
        /// </summary>
        /// <param name="Board">Board.</param>
        private void OnLoadLwfPlayer(LWF.Movie Board)
        {
            // The loaded flag is set before the movie is stopped, and the movie stays idle until
            // StartAchievementMove plays it.
            isLoad = true;
            achivementLwf.Stop();
        }

        /// <summary>
        /// Sets the event click.
        /// </summary>
        /// <param name="eventClick">Event click.</param>
        public void SetEventClick(Action eventClick)
        {
            m_eventClick = eventClick;
        }

        private void OnClickButton()
        {
			// No callback runs until SetEventClick has been called.
			if(m_eventClick != null)
            {
                m_eventClick();
           }
        }
    }
}
