/*
 * Plays the character part of the synthesis effect: a character image fades in, holds, then
 * shrinks and fades out while an LWF effect is shown alongside. SetCharId loads the character and
 * leaves it fully transparent. StartLoad begins loading the effect and keeps it hidden. StartAnime
 * starts the fade chain and shows the effect, playing it only if its load callback has already
 * run. The animation is a chain of CharAction steps, each changing the alpha and scheduling the
 * next through a timed no-op tween.
 */
using System.Collections;
using Uween;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 合成キャラクター
    /// </summary>
    public class SynthesisEffectChar : MonoBehaviour
    {
        /// <summary>
        /// 定数定義
        /// </summary>
        private static class Constants
        {
            /// <summary> ガウス移動用　１秒間フレーム数 </summary>
            public const int FlashFrameRate = 30;
        }

        /// <summary> エフェクト用LWF </summary>
        [SerializeField]
        private UILWFPlayer effectLwf;
        /// <summary> キャラクター画像 </summary>
        [SerializeField]
        private UICharacter uiCharacter;

        /// <summary> LWF呼び出しフラグ </summary>
        private bool m_nLoad;
        /// <summary> 表示時カウンタ </summary>
        private int m_setShowCount;
        /// <summary> 消去時カウンタ </summary>
        private int m_setClearCount;

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Awake()
        {
            // m_nLoad stays false until OnLoadLwfPlayer runs, and it gates StartAnime's Play call.
            m_nLoad = false;
        }

        /// <summary>
        /// キャラクター表示用ID設定
        /// </summary>
        /// <param name="id">設定するId</param>
        public IEnumerator SetCharId(int id)
        {
            //会話キャラクターのセット
            uiCharacter.ShowCharacter(id);
            // Polls once per frame, with no timeout, until CheckLoad reports the character loaded.
            while (!uiCharacter.CheckLoad())
            {
                yield return null;
            }
            // White with alpha 0 leaves the colors unchanged but makes the character invisible,
            // which is the starting point for the fade-in begun by StartAnime.
            Color colorTint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            uiCharacter.Tint = colorTint;
        }

        /// <summary>
        /// LWF呼び出し開始
        /// </summary>
        public void StartLoad()
        {
            // Resetting the fade-in counter here lets the next StartAnime fade in again from the
            // first step.
            m_setShowCount = 0;
            //エフェクトのロード
            effectLwf.Load(OnLoadLwfPlayer);
            // The effect object is hidden while loading; StartAnime activates it.
            effectLwf.gameObject.SetActive(false);
        }

        /// <summary>
        /// キャラ情報
        /// </summary>
        /// <returns></returns>
        public UICharacter GetUiCharacter()
        {
           return uiCharacter;
        }

        /// <summary>
        /// キャラ画像のみ
        /// </summary>
        /// <returns></returns>
        public RawImage GetCharImage()
        {
            return uiCharacter.GetImage();
        }
        
        /// <summary>
        /// キャラクターのアニメーション
        /// </summary>
        public void StartAnime()
        {
            // The fade chain starts first and then runs on its own through tweens, so this method
            // returns right away.
            CharAction1();
            effectLwf.gameObject.SetActive(true);

            // If the effect hasn't finished loading, the object is shown but not played here.
            // OnLoadLwfPlayer later stops it rather than playing it.
            if (m_nLoad)
            {
                effectLwf.Play();
            }
        }
        #region 内部メソッド

        /// <summary>
        /// エフェクトのロード完了
        /// </summary>
        private void OnLoadLwfPlayer(LWF.Movie movieObj)
        {
            // Marks the effect ready and stops it; in the shown code, playback starts only from
            // StartAnime.
            m_nLoad = true;

            effectLwf.Stop();
        }

        /// <summary>
        /// キャラチェンジ１
        /// </summary>
        private void ChengeChildCharShow()
        {
            // Each call raises alpha by 0.09090909, one eleventh. The 1st call gives about 0.09
            // and the 11th gives 1.0, which CharAction1 to CharAction11 reach in exactly eleven
            // calls.
            ++m_setShowCount;
            var colorTint = new Color(1.0f, 1.0f, 1.0f, 0.09090909f * m_setShowCount);
            uiCharacter.Tint = colorTint;
        }

        /// <summary>
        /// キャラチェンジ２
        /// </summary>
        private void ChengeChildCharClear()
        {
            // Each call lowers alpha by 0.06666667, one fifteenth, from 1.0. The 1st call gives
            // about 0.93 and the 15th about 0, matching the fifteen calls from CharAction13 to
            // CharAction27.
            ++m_setClearCount;
            var colorTint = new Color(1.0f, 1.0f, 1.0f, 1.0f - 0.06666667f * m_setClearCount);
            uiCharacter.Tint = colorTint;
        }

        #region カードドールキャラクター表示（読み込み）

        /// <summary>
        /// キャラクターのアニメーション１
        /// </summary>
        private void CharAction1()
        {
            // Each step first adjusts the alpha.
            ChengeChildCharShow();
            // TweenNull then waits 0.033333335 s, one frame at the 30 per second of
            // FlashFrameRate, on this GameObject, and Then calls the next step. The eleven fade-in
            // waits take about 0.37 s in all.
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction2);
        }
        /// <summary>
        /// キャラクターのアニメーション２
        /// </summary>
        private void CharAction2()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction3);
        }
        /// <summary>
        /// キャラクターのアニメーション３
        /// </summary>
        private void CharAction3()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction4);
        }
        /// <summary>
        /// キャラクターのアニメーション４
        /// </summary>
        private void CharAction4()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction5);
        }
        /// <summary>
        /// キャラクターのアニメーション５
        /// </summary>
        private void CharAction5()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction6);
        }
        /// <summary>
        /// キャラクターのアニメーション６
        /// </summary>
        private void CharAction6()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction7);
        }
        /// <summary>
        /// キャラクターのアニメーション７
        /// </summary>
        private void CharAction7()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction8);
        }
        /// <summary>
        /// キャラクターのアニメーション８
        /// </summary>
        private void CharAction8()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction9);
        }
        /// <summary>
        /// キャラクターのアニメーション９
        /// </summary>
        private void CharAction9()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction10);
        }
        /// <summary>
        /// キャラクターのアニメーション10
        /// </summary>
        private void CharAction10()
        {
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction11);
        }
        /// <summary>
        /// キャラクターのアニメーション11
        /// </summary>
        private void CharAction11()
        {
            // This eleventh fade-in call brings alpha to 1.0 before the hold.
            ChengeChildCharShow();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction12);
        }
        /// <summary>
        /// キャラクターのアニメーション12
        /// </summary>
        private void CharAction12()
        {
            // No alpha change here: the character stays fully opaque for 0.16666667 s, five frames
            // at 30 per second, before the fade-out starts.
            TweenNull.Add(gameObject, 0.16666667f)
               .Then(CharAction13);
        }

        /// <summary>
        /// キャラクターのアニメーション13
        /// </summary>
        private void CharAction13()
        {
            // The fade-out starts together with a 0.5 s tween that scales the character to 0.35 on
            // X and Y, so it shrinks while it fades.
            ChengeChildCharClear();
            TweenSXY.Add(uiCharacter.gameObject, 0.5f, new Vector2(0.35f, 0.35f));
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction14);
        }
        /// <summary>
        /// キャラクターのアニメーション14
        /// </summary>
        private void CharAction14()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction15);
        }
        /// <summary>
        /// キャラクターのアニメーション15
        /// </summary>
        private void CharAction15()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction16);
        }
        /// <summary>
        /// キャラクターのアニメーション16
        /// </summary>
        private void CharAction16()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction17);
        }
        /// <summary>
        /// キャラクターのアニメーション17
        /// </summary>
        private void CharAction17()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction18);
        }
        /// <summary>
        /// キャラクターのアニメーション18
        /// </summary>
        private void CharAction18()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction19);
        }
        /// <summary>
        /// キャラクターのアニメーション19
        /// </summary>
        private void CharAction19()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction20);
        }
        /// <summary>
        /// キャラクターのアニメーション20
        /// </summary>
        private void CharAction20()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction21);
        }
        /// <summary>
        /// キャラクターのアニメーション21
        /// </summary>
        private void CharAction21()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction22);
        }
        /// <summary>
        /// キャラクターのアニメーション22
        /// </summary>
        private void CharAction22()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction23);
        }
        /// <summary>
        /// キャラクターのアニメーション23
        /// </summary>
        private void CharAction23()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction24);
        }
        /// <summary>
        /// キャラクターのアニメーション24
        /// </summary>
        private void CharAction24()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction25);
        }
        /// <summary>
        /// キャラクターのアニメーション25
        /// </summary>
        private void CharAction25()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction26);
        }
        /// <summary>
        /// キャラクターのアニメーション26
        /// </summary>
        private void CharAction26()
        {
            ChengeChildCharClear();
            TweenNull.Add(gameObject, 0.033333335f)
                .Then(CharAction27);
        }
        /// <summary>
        /// キャラクターのアニメーション27
        /// </summary>
        private void CharAction27()
        {
            // Last step: fifteen fade-out calls leave alpha at about 0, and no further step is
            // scheduled. The scale tween started about 0.47 s earlier (14 waits of 1/30 s), so it
            // ends shortly after this.
            ChengeChildCharClear();
        }
        #endregion
        #endregion
    }
}
