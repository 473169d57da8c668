/*
 * Places a fog image at a random height and scale, fades it in, slides it right by two screen
 * widths over 15 seconds, then has EffectBase.Finish fade it out in zero seconds and destroy it.
 */
namespace Quavibex
{
    using UnityEngine;

    using UnityEngine.UI;

    public class BlackFog : EffectBase
    {
        /// <summary>
        /// Shared by every fog and set once any fog's fade-in completes, so later fogs start at
        /// -Screen.width instead of at a random x between 0 and -Screen.width.
        /// </summary>
        private static bool isInit;
        public void Initialize(string pattern, float requiredSeconds)
        {
            // Any pattern other than "fade" skips the placement and fade-in but still starts the
            // move below.
            switch (pattern)
            {
                case "fade":
                    // イメージ位置はランダムに初期化
                    PlayPatternWhileFading(requiredSeconds);
                    break;
            }
            // 動かす
            moveAnimation = Uween.TweenX.Add(Image.gameObject, 15, Image.transform.localPosition.x + Screen.width * 2)

                                        .Then(() => Finish("fade"));

        }

        private void PlayPatternWhileFading(float requiredSeconds)
        {
            float initPosX = isInit ? Screen.width * -1 : Random.Range(0f, Screen.width * -1f);
            float initPosY = Random.Range(Screen.height * -0.5f, Screen.height * 0.5f);

            Image.transform.localPosition = new Vector2(initPosX, initPosY);
            Image.transform.localScale = new Vector2(Random.Range(0.8f, 1.5f), Random.Range(0.8f, 1.5f));

            startAnimation = Uween.TweenA.Add(Image.gameObject, requiredSeconds, 1.0f).From(0.0f).Then(() =>
            {
                isInit = true;
            });
        }
    }
}
