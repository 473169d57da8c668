/*
 * Shows a countdown as "title hh:mm:ss" in a Text. When it reaches zero it shows an end string in
 * yellow and invokes a callback. The Setup overloads all end in the GameObject version, which
 * records the duration, creates the Text if none is assigned, and starts a coroutine that ticks
 * about once per real second. Each tick recomputes the remaining time from the wall clock, falling
 * back to a plain one-second decrement when the clock jumps. UpdateRestTime resets the duration
 * without restarting, and StopRestTime halts the coroutine and blanks the text.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class RestTimeViewer : MonoBehaviour {
        [SerializeField]
        private Text restText = null;

        /// <summary>
        /// カウント終了まではいるテキスト
        /// </summary>
        [SerializeField]
        private string endText = string.Empty;

        [SerializeField]
        private string titleText = string.Empty;

        /// <summary>
        /// endTime is always startTime plus restTime, and both are rebased whenever the countdown
        /// resyncs.
        /// </summary>
        private DateTime endTime;
        private DateTime startTime;
        /// <summary>
        /// Remaining seconds as a double; the loop ends once it drops below 1.
        /// </summary>
        private double restTime;


        /// <summary>
        /// Set only by Setup when time remains; Loop reads it once, on entry.
        /// </summary>
        private bool startFlag = false;
        /// <summary>
        /// Handle of the running Loop. Non-null means a countdown is active, which keeps Setup from
        /// starting a second one.
        /// </summary>
        private Coroutine restTimeC;

        // コールバック
        private CountEndDelegate delCountEnd;

        // 描画前
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake () {
            startFlag = false;
        }

        // ループ
        /// <summary>
        /// Loop this instance.
        /// </summary>
        IEnumerator Loop() {
            // Started with startFlag false, the coroutine ends at once.
            if ( startFlag ) {
                while ( true ) {
                    // 時間が0の場合カウントダウン終了
                    if ( restTime< 1 ) {
                        // Checked before waiting, so 0.5 seconds left ends the count right away
                        // rather than after a tick.
                        endCount();
                        yield break;
                    }

                    // １秒後
                    float waitTime = Time.realtimeSinceStartup + 1f;
                    // Waits on realtimeSinceStartup instead of scaled time, so the tick is
                    // unaffected by Time.timeScale.
                    yield return new WaitWhile ( () => {
                        return Time.realtimeSinceStartup < waitTime;
                    });

                    // 残り時間更新
                    UpdateTime();
                }
            }
        }


        // テキストなし
        /// <summary>
        /// Setup the specified endStr, restTime and delCountEnd.
        /// </summary>
        /// <param name="endStr">End string.</param>
        /// <param name="restTime">Rest time.</param>
        /// <param name="delCountEnd">Del count end.</param>
        public void Setup( string endStr, double restTime, CountEndDelegate delCountEnd) {
            // Reuses the title currently held, which starts as the Inspector value.
            Setup( titleText, endStr, restTime, delCountEnd);
        }

        // テキストあり
        /// <summary>
        /// Setup the specified titleStr, endStr, restTime and delCountEnd.
        /// </summary>
        /// <param name="titleStr">Title string.</param>
        /// <param name="endStr">End string.</param>
        /// <param name="restTime">Rest time.</param>
        /// <param name="delCountEnd">Del count end.</param>
        public void Setup( string titleStr, string endStr, double restTime, CountEndDelegate delCountEnd) {
            Setup( this.gameObject, titleStr, endStr, restTime, delCountEnd);
        }

        public void Setup( GameObject parentObj, string titleStr, string endStr, double restTime, CountEndDelegate delCountEnd) {
            // コールバック
            this.delCountEnd = delCountEnd;

            titleText = titleStr;
            // 残り時間
            startTime = DateTime.Now;
            this.restTime = restTime;
            // For example, restTime 90 gives an end 90 seconds after the moment Setup runs.
            endTime = startTime.AddSeconds( this.restTime );

            // カウント終了文字
            endText = endStr;

            // テキスト追加
            if ( restText == null ) {
                // Only when no Text is assigned: one is added to parentObj and given the font
                // loaded from Resources by that name, at size 20.
                restText = parentObj.AddComponent<Text>().GetComponent<Text>();
                restText.font = Resources.Load<Font> ( "KozGoPro-Medium" );
                restText.fontSize = 20;
            }
            restText.color = Color.white;

            // A positive duration starts the loop. Zero or negative shows the end string at once,
            // without calling the callback.
            if (endTime > DateTime.Now) {
                startFlag = true;
                if (restTimeC == null) {
                    // If a loop is already running it keeps going and picks up the new times at
                    // its next tick.
                    restTimeC = StartCoroutine (Loop ());
                }
            } else {
                restText.text = endText;
            }
        }

        /// <summary>
        /// Updates the rest time.
        /// </summary>
        /// <param name="restTime">Rest time.</param>
        public void UpdateRestTime(double restTime) {
            // 残り時間起動中のみ更新可能
            if (restTime > 0) {
                // Non-positive values are ignored, so this cannot end the countdown; the running
                // loop uses the new end time at its next tick.
                this.restTime = restTime;
                startTime = DateTime.Now;
                endTime = startTime.AddSeconds(this.restTime);
            }
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="setStr">Set string.</param>
        /// <param name="isClear">If set to <c>true</c> is clear.</param>
        public void SetText( string setStr, bool isClear = false ) {
            // endText is overwritten too, so the string shown when the countdown ends becomes
            // setStr.
            endText = setStr;
            restText.text = endText;
            if ( isClear ) {
                restText.color = Color.yellow;
            } else {
                restText.color = Color.white;
            }
        }

        /// <summary>
        /// Stops the rest time.
        /// </summary>
        public void StopRestTime() {
            if ( restTimeC == null ) {
                return;
            }
            // Only an active countdown is stopped, and the end callback is not called.
            StopCoroutine ( restTimeC );
            restTimeC = null;
            if ( restText != null ) {
                restText.text = string.Empty;
            }
        }

        /// <summary>
        /// Updates the time.
        /// </summary>
        private void UpdateTime() {
            // 現在時刻取得
            DateTime nowTime = DateTime.Now;

            // 残り時間を取得して１秒減らす
            TimeSpan restTimeSpan = endTime - nowTime;
            // 日付が戻った場合または１秒以上のズレ
            if (startTime > nowTime || (int)Math.Abs (restTimeSpan.TotalSeconds - restTime) > 1) {
                // Taken when the clock went back before startTime, or when the clock-based
                // remainder differs from restTime by 2 seconds or more (the int cast drops
                // fractions). Then the tick just subtracts one second and rebases start and end at
                // now. For example, with restTime 100 and a 10-second forward jump, the clock
                // gives 89, which is off by 11, so 99 is kept.
                restTime --;
                startTime = nowTime;
                endTime = startTime.AddSeconds ( restTime );
            } else {
                // In the normal case the remaining time follows the clock, fractions included.
                restTime = restTimeSpan.TotalSeconds;
            }

            long second = (long)restTime % 60;		// (テキスト表示：秒)
            long minute = ((long)restTime / 60) % 60;	// (テキスト表示：分)
            // Hours are not wrapped at 24: 3725 seconds shows 01:02:05, and 90000 shows 25:00:00.
            long hour   = (long)restTime / 3600;		// (テキスト表示：時間)

            // 残り時間を更新
            string textTime = titleText + " " + hour.ToString ("00") + ":" + minute.ToString ("00") + ":" + second.ToString ("00");

            restText.text = textTime;
        }

        /// <summary>
        /// カウント終了
        /// </summary>
        private void endCount() {
            startFlag = false;
            if ( restTimeC != null ) {
                // Stops the loop from inside itself; Loop then ends with yield break.
                StopCoroutine ( restTimeC );
                restTimeC = null;
            }
            if ( delCountEnd != null ) {
                // The callback runs before the end text and yellow colour are applied, so those
                // two are applied last.
                delCountEnd ();
            }
            restText.text = endText;
            restText.color = Color.yellow;
        }

        //共通の形のデリゲートの宣言
        public delegate void CountEndDelegate();

    }
}
