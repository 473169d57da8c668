/*
 * Drives the animated gacha button, an LWF movie holding a main button and 24 ball movies that
 * fill as time passes and then flash in sequence. StartLoad loads the movie, and on its first
 * render the handler caches the button and ball movies and sets isLoad. Until then, Update and the
 * pointer handlers do nothing. SetTime supplies the total and remaining time, Update counts down
 * and fills balls, and FlashBall cycles a wait-flash-wait state over the filled balls.
 * SetButtonActive gates clicks and hover, and Reset clears progress and hides the flashes.
 */
using UnityEngine;
using UniRx;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace Quavibex
{
/// <summary>
/// ガチャボタンクラス
/// </summary>
public class GachaButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

	[SerializeField]
	private UnityEngine.UI.Button button;	// ガチャボタン

    [SerializeField]
    private UILWFPlayer lwf;                // 本体のLWF

    private bool isLoad;                    // 読み込みが完了したか？

    /// <summary>
    /// Tracks hover so that "on" and "normal" are each played once per enter and exit.
    /// </summary>
    private bool isOverButton;              // マウスカーソルがボタン上にあるか？

    /// <summary>
    /// Gates clicks and hover animation; it can be set before loading and is applied when the movie
    /// first renders.
    /// </summary>
    private bool isButtonActive;            // ボタンは利用可能か？

    private LWF.Movie mainButton;           // メインのボタン

    private List<LWF.Movie> m_ballMovie;    // 宝玉のLWF

    private List<LWF.Movie> m_ballFlashAnime; // 宝玉の点滅アニメーション


    /// <summary>
    /// Flash waits are counted in ticks at FlashFrameRate per second, so at 30 ticks a second the
    /// start wait of 14 lasts about 0.47 s and the end wait of 18 about 0.6 s.
    /// </summary>
    private static class Constants
    {
        public const int BallNum = 24;                  // 宝玉の数

        public const int StratFlashWaitCount = 14;      // 開始の点滅までの待機時間

        public const int EndFlashWaitCount = 18;        // 終了点滅時の待機時間

        public const int FlashFrameRate = 30;           // 点滅の更新の更新フレームレート

        public const int FlashSceneWaitStart = 1;       // 点滅での開始前の待機時間

        public const int FlashSceneFlash = 2;           // 点滅中の時間

        public const int FlashSceneWaitEnd = 3;         // 終了点滅時の待機時間
    };

    public Action onClickEvent;     // ボタンを押した時のイベント


    private float m_needTime;       // 必要な時間

    private float m_restTime;       // 休む時間

    private float m_oneBallMaxTime; //ボールが表示する時間

    /// <summary>
    /// Number of balls already full, which is also the index of the ball currently filling.
    /// </summary>
    private int m_m_maxBallCount;    // 最大表示数

    /// <summary>
    /// Whole seconds already handled for the ball currently filling, so the "half" frame is only
    /// set when this value rises.
    /// </summary>
    private int m_remnantTime;          // 現在の時間

    private int m_waitFlashCount;       // 点滅前の待機時間

    private int m_flashBallCount;       // 点滅の何箇所目か


    /// <summary>
    /// Accumulates fractional flash ticks between frames; FlashBall consumes them one whole tick at
    /// a time.
    /// </summary>
    private float m_flashUpdeCount;     // 点滅の更新回数

    private int m_flashScene;           // 状態遷移用


    private void Awake()
    {
        m_m_maxBallCount = 0;
        m_oneBallMaxTime = 0;
        m_remnantTime = 0;
        m_flashBallCount = 0;
        m_waitFlashCount = 0;
        m_flashScene = (int)Constants.FlashSceneWaitStart;


        m_ballMovie = new List<LWF.Movie>();
        m_ballFlashAnime = new List<LWF.Movie>();

        isLoad = false;
        isOverButton = false;

        if (button != null)
        {
            button.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (!isLoad)
        {
            return;
        }

        // Flashing runs only once at least one ball is full.
        if (0 < m_m_maxBallCount)
        {
            FlashBall();
        }

        if (0 < m_restTime)
        {
            m_restTime -= Time.deltaTime;
        }

        // gachaTime is elapsed time. Example: needTime 240 and restTime 200 give 10 s per ball and
        // 40 s elapsed, so maxBallCount is 4 and currentTime is 0.
        float gachaTime = m_needTime - m_restTime;

        int maxBallCount = (int)Math.Floor(gachaTime / m_oneBallMaxTime);
        // The floored float remainder gives whole seconds into the current ball; with 10 s per
        // ball, 47 s elapsed gives 7.
        int currentTime = (int)Math.Floor(gachaTime % m_oneBallMaxTime);

        if (m_remnantTime < currentTime)
        {
            m_remnantTime = currentTime;
            // Once whole seconds reach half a ball's time (5 of 10 in the example), the ball being
            // filled switches to its "half" frame.
            if ((m_oneBallMaxTime / 2) <= currentTime)
            {
                m_ballMovie[m_m_maxBallCount].GotoAndStop("half");
            }
        }

        // When a ball's time completes, every ball below the new count is set to "max" and the
        // per-ball seconds restart at 0.
        if (m_m_maxBallCount < maxBallCount)
        {
            m_m_maxBallCount = maxBallCount;
            m_remnantTime = 0;

            for (int i = 0; i < m_m_maxBallCount; i++)
            {
                m_ballMovie[i].GotoAndStop("max");
            }
        }
    }

    /// <summary>
    /// ボールを光らせる
    /// </summary>
    private void FlashBall()
    {
        // Adds FlashFrameRate × deltaTime ticks. At 60 fps that is 0.5 per frame, so one tick
        // every two frames.
        m_flashUpdeCount += (float)Constants.FlashFrameRate / (1.0f / Time.deltaTime);

        if (1.0f <= m_flashUpdeCount)
        {
            // Only one tick is consumed per frame; any surplus carries over to later frames.
            m_flashUpdeCount--;
            switch (m_flashScene)
            {
                case (int)Constants.FlashSceneWaitStart:
                    m_waitFlashCount++;

                    if (Constants.StratFlashWaitCount <= m_waitFlashCount)
                    {
                        m_waitFlashCount = 0;
                        m_flashScene = (int)Constants.FlashSceneFlash;
                    }
                    break;
                case (int)Constants.FlashSceneFlash:
                    // The flash phase walks all 24 slots, one per tick, but starts an animation
                    // only on slots below the full-ball count, so it always lasts 24 ticks.
                    if (m_flashBallCount < m_m_maxBallCount)
                    {
                        m_ballFlashAnime[m_flashBallCount].SetVisible(true);
                        LWF.Movie obj = m_ballFlashAnime[m_flashBallCount].SearchMovieInstance("start_anime", true);
                        obj.GotoAndPlay(1);
                    }

                    m_flashBallCount++;

                    if (Constants.BallNum <= m_flashBallCount)
                    {
                        m_flashBallCount = 0;
                        m_flashScene = (int)Constants.FlashSceneWaitEnd;
                    }
                    break;
                case (int)Constants.FlashSceneWaitEnd:

                    m_waitFlashCount++;
                    if (Constants.EndFlashWaitCount <= m_waitFlashCount)
                    {
                        m_waitFlashCount = 0;
                        m_flashScene = (int)Constants.FlashSceneWaitStart;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 読み込みの開始
    /// </summary>
    public void StartLoad()
    {
        // Loading is asynchronous; the ball and button references exist only after the render
        // handler in OnLoadHomeButtonLwfPlayer has run.
        lwf.Load(
            new System.Action<LWF.Movie>(OnLoadHomeButtonLwfPlayer)
            );
    }

    /// <summary>
    /// ガチャ開始の準備を行う
    /// </summary>
    public void Reset()
    {
        m_m_maxBallCount = 0;
        m_oneBallMaxTime = 0;
        m_remnantTime = 0;
        m_flashBallCount = 0;
        m_waitFlashCount = 0;
        m_flashScene = (int)Constants.FlashSceneWaitStart;


        // Both loops use the lists' current counts, so calling Reset before loading finishes only
        // resets the counters.
        for (int i = 0; i < m_ballMovie.Count; i++)
        {
            m_ballMovie[i].GotoAndStop("nothing");
        }

        for (int i = 0; i < m_ballFlashAnime.Count; i++)
        {
            m_ballFlashAnime[i].SetVisible(false);
        }
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    private void OnClick()
    {
        // Clicks are ignored while the button is inactive or when no onClickEvent is assigned.
        if (!isButtonActive)
        {
            return;
        }

        if (onClickEvent == null)
        {
            return;
        }

        onClickEvent();
    }

    /// <summary>
    /// ボタンを有効にする
    /// </summary>
    /// <param name="isActibe">true有効</param>
    public void SetButtonActive(bool isActibe)
    {
        isButtonActive = isActibe;

        // Before loading, only the flag is stored; the render handler applies it later.
        if (!isLoad)
        {
            return;
        }

        if (isButtonActive)
        {
            mainButton.GotoAndPlay("normal");

            // Stops every ball's start animation and returns the flash cycle to its first wait.
            foreach (LWF.Movie ball in m_ballFlashAnime)
            {
                LWF.Movie obj = ball.SearchMovieInstance("start_anime", true);
                obj.Stop();
            }

            m_flashScene = (int)Constants.FlashSceneWaitStart;
        }
        else
        {
            mainButton.GotoAndStop("inactive");
        }
    }

    public void SetTime(float needTime, float restTime)
    {
        m_needTime = needTime;
        m_restTime = restTime;
        // One ball's time is the total divided by 24; for example, 240 gives 10 s per ball.
        m_oneBallMaxTime = m_needTime / Constants.BallNum;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isLoad)
        {
            return;
        }

        // Repeated enters while already hovering do not restart "on".
        if (isOverButton)
        {
            return;
        }

        if (!isButtonActive)
        {
            return;
        }

        mainButton.GotoAndPlay("on");
        isOverButton = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isLoad)
        {
            return;
        }

        if (!isOverButton)
        {
            return;
        }

        if (!isButtonActive)
        {
            return;
        }

        mainButton.GotoAndPlay("normal");
        isOverButton = false;
    }

    private void OnLoadHomeButtonLwfPlayer(LWF.Movie movieObj)
    {
        // The handler clears itself on its first call, so the setup below runs once, on the first
        // render after loading.
        lwf.CurrentMovie.lwf._root.AddEventHandler("render", (movie) =>
        {
            movie.lwf._root.ClearEventHandler("render");
            mainButton = movie.lwf.SearchMovieInstance("button_anime");
            if (isButtonActive)
            {
                mainButton.GotoAndPlay("normal");
            }
            else
            {
                mainButton.GotoAndStop("inactive");
            }
            isLoad = true;

            // Balls are looked up as "ball1" to "ball24". Each ball's "max_anime" child is hidden
            // and its "start_anime" stopped, so nothing flashes until FlashBall shows it.
            for (int i = 0; i < Constants.BallNum; i++)
            {
                LWF.Movie obj = movie.lwf.SearchMovieInstance("ball" + (i + 1).ToString());
                m_ballMovie.Add(obj);

                LWF.Movie flashObj = m_ballMovie[i].SearchMovieInstance("max_anime", true);
                flashObj.SetVisible(false);
                m_ballFlashAnime.Add(flashObj);

                LWF.Movie startObj = flashObj.SearchMovieInstance("start_anime", true);
                startObj.Stop();
            }
        });
    }
}
}
