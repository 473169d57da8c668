/*
 * Shows one garden seedbed as an LWF animation with a countdown viewer and a clickable button.
 * Setup stores the seedbed data and its index, then calls SetState. SetState builds a fresh
 * animation under the parent object and picks the clip and timer display from seedbedState. The
 * old children are destroyed only after the new clip first renders. UpdateArea rebuilds only when
 * the state changed: UpdateState plays the current clip from "start", and UpdateAnimation counts
 * enterFrame events up to waitFrameCount before calling SetState again. When the countdown ends,
 * endCount forces state 2 and raises endTimeCountEvent; clicks report the index through
 * onClickEvent.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using LWF;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    public class GardenArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        //メインボタン
        [SerializeField]
        private Button mainButton = null;

        [SerializeField]
        private RestTimeViewer restTimeViewer = null;

        //lwf用
        [SerializeField]
        private GameObject gardenParentObject = null;
        [SerializeField]
        private GardenLwf gardenLwfPrefab = null;

        private GardenLwf gardenLwf = null;

        private int gardenAreaIndex = 0;
        /// <summary>
        /// Last seedbedState applied to the display; UpdateArea compares incoming data against it.
        /// For a value other than -1, 0, 1 or 2, SetState still instantiates a new animation but
        /// loads no clip, so OnLoadLwfPlayer never runs, the old children stay and isLoad stays
        /// false.
        /// </summary>
        private int gardenState = 0;
        private bool isSelect = false;
        private bool isOverButton = false;
        /// <summary>
        /// False from the start of each rebuild until the new clip has rendered once; pointer enter
        /// and exit do nothing while it is false.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// True while a transition clip is being frame-counted; it blocks the hover jumps to "on"
        /// and "stop" so they cannot interrupt the transition.
        /// </summary>
        private bool isMovie = false;

        //フレーム待機用
        private int frameCount = 0;
        /// <summary>
        /// Number of enterFrame events UpdateAnimation lets pass before it stops the transition and
        /// rebuilds.
        /// </summary>
        private int waitFrameCount = 0;

        /// <summary>
        /// Frame waits assigned per state in SetState and UpdateState. The suffix does not match
        /// the state number: state -1 uses Lv0, 0 uses Lv1, 1 uses Lv2 and 2 uses Lv3.
        /// </summary>
        private static class Constants
        {
            public const int WaitFrameLv0 = 36;
            public const int WaitFrameLv1 = 37;
            public const int WaitFrameLv2 = 56;
            public const int WaitFrameLv3 = 43;
        }

        //データ用
        private FacilityGarden.Seedbed info;

        //畑のindexを渡す
        public event Action<int> onClickEvent = null;
        public event Action endTimeCountEvent = null;

        //内部管理用
        private List<Transform> delTransforms = null;

        private void Awake()
        {
            waitFrameCount = 0;
            gardenState = 0;

            frameCount = 0;
            isLoad = false;

            gardenAreaIndex = 0;

            // Subscribed once in Awake, so each click calls OnClick exactly once for the
            // component's lifetime.
            mainButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }

        /// <summary>
        /// Must run before UpdateArea or UpdateState, because both read info and gardenLwf, which
        /// are set only here and in SetState.
        /// </summary>
        public void Setup(FacilityGarden.Seedbed info, int index)
        {
            gardenAreaIndex = index;
            this.info = info;

            SetState();
        }

        public void UpdateArea(FacilityGarden.Seedbed info)
        {
            this.info = info;
            //以前の状態と異なった場合
            if (this.info.seedbedState != gardenState)
            {
                // ResetState hides and stops the countdown first; UpdateState then shows it again
                // only for states 1 and 2.
                ResetState();
                UpdateState();
            }
        }

        /// <summary>
		/// アニメーション状態変更
		/// </summary>
		public void SetState()
        {
            isLoad = false;

            gardenState = info.seedbedState;

            delTransforms = new List<Transform>();

            foreach (Transform value in gardenParentObject.transform)
            {
                delTransforms.Add(value);
            }

            // The children are listed before this Instantiate, so the new instance is not in
            // delTransforms and survives the cleanup in OnLoadLwfPlayer.
            gardenLwf = Instantiate(gardenLwfPrefab);
            gardenLwf.transform.SetParent(gardenParentObject.transform, false);

            switch (gardenState)
            {
                case 0:
                    restTimeViewer.gameObject.SetActive(false);
                    waitFrameCount = Constants.WaitFrameLv1;
                    if (info.emissionFlg == false)
                    {
                        gardenLwf.ChangeAnimation("1", OnLoadLwfPlayer);
                    }
                    else
                    {
                        gardenLwf.ChangeAnimation("4", OnLoadLwfPlayer);
                    }
                    break;
                case -1:
                    waitFrameCount = Constants.WaitFrameLv0;
                    restTimeViewer.gameObject.SetActive(false);
                    gardenLwf.ChangeAnimation("0", OnLoadLwfPlayer);
                    break;
                case 1:
                    waitFrameCount = Constants.WaitFrameLv2;
                    restTimeViewer.gameObject.SetActive(true);
                    //チュートリアル中だったら時間を固定する
                    if (SingletonComponent<TutorialService>.Instance.already)
                    {
                        restTimeViewer.SetText("02:00:00", false);
                    }
                    else
                    {
                        // Outside the fixed-time branch, the viewer counts from info.restTime and
                        // calls endCount when it runs out.
                        restTimeViewer.Setup("00:00:00", info.restTime, endCount);
                    }
                    gardenLwf.ChangeAnimation("2", OnLoadLwfPlayer);
                    break;
                case 2:
                    waitFrameCount = Constants.WaitFrameLv3;
                    restTimeViewer.gameObject.SetActive(true);
                    restTimeViewer.SetText("00:00:00", true);
                    gardenLwf.ChangeAnimation("3", OnLoadLwfPlayer);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Plays a transition on the clip that is already loaded instead of building a new one. If
        /// the player is not loaded yet, it returns before gardenState is updated, so a later
        /// UpdateArea with the same state still counts as a change. States 0 and 2 keep the
        /// waitFrameCount left by the last SetState. Example: a bed that was built in state 1 (56)
        /// and then moves to 2 waits 56 frames, not 43.
        /// </summary>
        public void UpdateState()
        {
            if (gardenLwf.LwfPlayer == null)
            {
                return;
            }

            gardenState = info.seedbedState;

            switch (gardenState)
            {
                case 0:
                    restTimeViewer.gameObject.SetActive(false);
                    gardenLwf.LwfPlayer.GotoAndPlay("start");
                    SetAnimation();
                    break;
                case 1:
                    waitFrameCount = Constants.WaitFrameLv0;
                    restTimeViewer.gameObject.SetActive(true);
                    //チュートリアル中だったら時間を固定する
                    if (SingletonComponent<TutorialService>.Instance.already)
                    {
                        restTimeViewer.SetText("02:00:00", false);
                    }
                    else
                    {
                        restTimeViewer.Setup("00:00:00", info.restTime, endCount);
                    }
                    gardenLwf.LwfPlayer.GotoAndPlay("start");
                    SetAnimation();
                    break;
                case 2:
                    restTimeViewer.gameObject.SetActive(true);
                    restTimeViewer.SetText("00:00:00", true);
                    gardenLwf.LwfPlayer.GotoAndPlay("start");
                    SetAnimation();
                    // The sound plays only on this transition into state 2, not when SetState
                    // builds state 2 directly.
                    SingletonComponent<SoundService>.Instance.PlaySe("_10140001", SoundService.AudioSourceChannel.COMMON);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restarts the countdown from the current info.restTime, but only while the stored state
        /// is 1.
        /// </summary>
        public void UpdateRestTimeViewer()
        {
            if (gardenState == 1)
            {
                restTimeViewer.Setup("00:00:00", info.restTime, endCount);
            }
        }

        private void SetAnimation()
        {
            frameCount = 0;
            isMovie = true;
            gardenLwf.LwfPlayer.CurrentMovie.AddEventHandler("enterFrame", UpdateAnimation);
        }

        /// <summary>
        /// Example: with waitFrameCount 43, frames 1–42 return early. On frame 43 the handler is
        /// cleared, the movie stops and SetState replaces this animation with the steady-state
        /// clip.
        /// </summary>
        private void UpdateAnimation(Movie movie)
        {
            if (isMovie == false)
            {
                return;
            }
            ++frameCount;

            if (frameCount < waitFrameCount)
            {
                return;
            }
            isMovie = false;
            gardenLwf.LwfPlayer.CurrentMovie.ClearEventHandler("enterFrame");
            gardenLwf.LwfPlayer.CurrentMovie.Stop();
            SetState();
        }

        /// <summary>
        /// 状態リセット
        /// </summary>
        public void ResetState()
        {
            restTimeViewer.gameObject.SetActive(false);
            restTimeViewer.StopRestTime();
        }

        /// <summary>
		/// ボタンクリック時処理.
		/// </summary>
		private void OnClick()
        {
            if (onClickEvent == null)
            {
                return;
            }

            onClickEvent(gardenAreaIndex);
        }

        /// <summary>
        /// Sets the completed state locally, without new server data, then replays the transition
        /// through UpdateState.
        /// </summary>
        private void CompRestCount()
        {
            info.seedbedState = 2;
            ResetState();
            UpdateState();
        }

        /// <summary>
        /// マウスオーバー時処理.
        /// </summary>
        /// <param name="eventData">イベントデータ.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isLoad == false)
            {
                return;
            }
            if (isMovie)
            {
                return;
            }
            if (isOverButton)
            {
                return;
            }

            // The flag pairs enter with exit, so repeated enter events do not jump to "on" again.
            isOverButton = true;

            gardenLwf.LwfPlayer.GotoAndStop("on");
        }

        /// <summary>
        /// マウスオーバー解除時処理.
        /// </summary>
        /// <param name="eventData">イベントデータ.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (isLoad == false)
            {
                return;
            }
            if (isMovie)
            {
                return;
            }
            if (isOverButton == false)
            {
                return;
            }

            isOverButton = false;

            gardenLwf.LwfPlayer.GotoAndStop("stop");
        }

        /// <summary>
		/// 時間カウント終了コールバック.
		/// </summary>
		private void endCount()
        {
            // The state is switched to 2 before endTimeCountEvent fires, so listeners already see
            // the completed display.
            CompRestCount();
            //　生産終了イベントを呼び出す
            if (endTimeCountEvent != null)
            {
                endTimeCountEvent();
            }
        }

        /// <summary>
        /// Keeps the player hidden until its first render. The render handler removes itself so it
        /// runs only once, then marks the area as loaded, destroys the previous children and shows
        /// the new clip.
        /// </summary>
        private void OnLoadLwfPlayer(Movie movieObj)
        {
            gardenLwf.LwfPlayer.OnSetVisible(false);
            gardenLwf.LwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (Movie movie) =>
            {
                //　ロード終了をしたらRenderを削除する
                movie.lwf._root.ClearEventHandler("render");
                isLoad = true;

                //　LWFが読み込まれたら表示を破棄する
                delTransforms.ForEach(i => Destroy(i.gameObject));

                gardenLwf.LwfPlayer.OnSetVisible(true);
            });
        }
    }
}
