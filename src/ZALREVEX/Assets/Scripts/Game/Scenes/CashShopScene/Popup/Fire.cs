/*
 * Slides a fire image horizontally across the screen over 15 seconds. A per-frame fade raises its
 * alpha to 1 over requiredSeconds, then lowers it to 0 over 10 minus requiredSeconds seconds,
 * after which EffectBase.Finish destroys it. Successive instances alternate direction through a
 * static flag.
 */
namespace Quavibex
{
    using UnityEngine;

    using UnityEngine.UI;

    using UniRx;
    using UniRx.Triggers;

    public class Fire : EffectBase
    {
        /// <summary>
        /// Shared by all instances and flipped at the end of each Initialize. With it true, the
        /// image starts at x 1024 and moves to -1024; otherwise it goes from -1024 to 1024.
        /// </summary>
        private static bool isLeft = false;

        private bool isInit;

        private float requiredSeconds;

        public void Initialize(string pattern, float requiredSeconds)
        {
            this.requiredSeconds = requiredSeconds;
            switch (pattern)
            {
                case "fade":
                    // イメージ位置はランダムに初期化
                    PlayPatternWhileFading();
                    break;
            }

            // 左から
            var moveX = isLeft ? -1024 : 1024;

            // 動かす
            moveAnimation = Uween.TweenX.Add(Image.gameObject, 15, moveX)
                                        .Then(() =>
                                        {
                                        });

            // 交互に表示
            isLeft = !isLeft;
        }

        private void PlayPatternWhileFading()
        {
            // 座標初期値
            Image.transform.localPosition = isLeft ? new Vector3(1024, 0, 0)
                                                   : new Vector3(-1024, 0, 0);
            Image.color = new Color(1, 1, 1, 0);

            // Runs every frame until IsFinished is set; isInit switches it from fading in to
            // fading out.
            Image.UpdateAsObservable().Where(_ => !IsFinished).Subscribe(_ =>
            {
                if (!isInit)// 表示
                {
                    // Adds deltaTime/requiredSeconds per frame, so alpha reaches 1 after about
                    // requiredSeconds; for 2 s at 30 fps that is about 0.0167 a frame.
                    float val2 = (1 * Time.deltaTime) / requiredSeconds;
                    Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, Image.color.a + val2);

                    if (1.0f <= Image.color.a)
                    {
                        // 暗転完了(明るくしていく)処理に移行
                        isInit = true;
                    }
                }
                else// 消去
                {
                    float startTime = 10.0f;
                    // The fade-out lasts 10 - requiredSeconds seconds, so in and out together take
                    // about 10 s, and requiredSeconds must stay below 10 for alpha to fall. With 2
                    // s it drops about 0.0042 a frame at 30 fps.
                    float val2 = (1 * Time.deltaTime) / (startTime - requiredSeconds);
                    Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, Image.color.a - val2);

                    if (Image.color.a <= 0f)
                    {
                        // フェードアウト処理終了
                        Finish("fade");
                    }
                }
            });
        }
    }
}
