/*
 * Spawns a smoke image at a random x and a y in the lower half of the screen, with random scale,
 * and fades it in over requiredSeconds. It then rises to twice the screen height over 20 seconds,
 * fades out over the same requiredSeconds and is destroyed through EffectBase.Finish.
 */
namespace Quavibex
{
    using UnityEngine;

    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class BlackSmoke : EffectBase
    {
        public void Initialize(string pattern = "", float requiredSeconds = 0)
        {
            switch (pattern)
            {
                case "fade":
                    // イメージ位置はランダムに初期化
                    PlayPatternWhileFading(requiredSeconds);
                    break;
                // Any other pattern, including the default empty one, returns before the rise
                // tween is created and leaves the image untouched.
                default:
                    return;
            }

            // 動かす
            moveAnimation = Uween.TweenY.Add(Image.gameObject, 20, Screen.height * 2)
                                        .Then(() =>
            {
                float requiredSeconds2 = requiredSeconds;

                Finish("fade", requiredSeconds2);
            });
        }

        private void PlayPatternWhileFading(float requiredSeconds)
        {
            float initPosX = Random.Range(Screen.width * -0.5f, Screen.width * 0.5f);
            float initPosY = Random.Range(0f, Screen.height * -1f);

            Image.transform.localPosition = new Vector2(initPosX, initPosY);
            Image.transform.localScale = new Vector2(Random.Range(0.8f, 1.5f), Random.Range(0.8f, 1.5f));

            startAnimation = Uween.TweenA.Add(Image.gameObject, requiredSeconds, 1.0f).From(0.0f).Then(() =>
            {
            });
        }
    }
}
