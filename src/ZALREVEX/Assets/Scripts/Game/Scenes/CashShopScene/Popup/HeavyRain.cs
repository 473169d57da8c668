/*
 * Drops a rain image from the top edge at a random x and fades it in over requiredSeconds. Over
 * 0.5 seconds it falls to half a screen below centre and 210 units left, then Finish fades it out
 * in zero seconds and destroys it.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HeavyRain : EffectBase
    {
        public void Initialize(string pattern, float requiredSeconds)
        {
            switch (pattern)
            {
                case "fade":
                    // イメージ位置はランダムに初期化する
                    PlayPatternWhileFading(requiredSeconds);
                    break;
            }

            // 一方によせて重なるようにする
            var to = Image.transform.localPosition.x - 210;

            // 重力で動かす
            moveAnimation = Uween.TweenXY.Add(Image.gameObject, 0.5f, new Vector2(to, Screen.height * -0.5f))
                                        .Then(() => Finish("fade"));
        }

        private void PlayPatternWhileFading(float requiredSeconds)
        {
            float initPosX = Random.Range(Screen.width * -0.5f, Screen.width);
            int initPosY = Screen.height;

            Image.transform.localPosition = new Vector2(initPosX, initPosY);
            Image.transform.localScale = Vector3.one;

            startAnimation = Uween.TweenA.Add(Image.gameObject, requiredSeconds, 1.0f).From(0.0f).Then(() =>
            {
            });
        }
    }
}
