/*
 * Shows an event badge on a quest button and loops a pulse animation on it. Setup picks the sprite
 * and local position from the two ids. After a 1.6 second idle tween it starts a chain in which
 * each step schedules the next through a TweenNull timer. Animetion1, Animetion2 and Animetion3
 * then repeat for as long as the object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
    public class QuestSelectEventBadge : MonoBehaviour
    {
        [SerializeField]
        private Image eventImage;

        [SerializeField]
        private Sprite autumnSpreite;

        [SerializeField]
        private Sprite manyFlowerSprite;

        [SerializeField]
        private Sprite maizousenka2Sprite;

        [SerializeField]
        private Sprite fuyunohinoyakusokuSprite;

        [SerializeField]
        private Sprite christmas2016Sprite;

        private static class Constants
        {
            public const int FlashFrameRate = 30;
        }

        /// <summary>
        /// Only setId 1 is handled. Any other setId keeps the prefab sprite and places the badge at
        /// the parent origin (0, 0). Inside setId 1, an unmatched generalId keeps the prefab sprite
        /// but still gets the event position.
        /// </summary>
        public void Setup(int generalId, int setId)
        {
            float posX = 0.0f;
            float posY = 0.0f;
            float baseLocationX = 0.0f;
            float baseLocationY = 0.0f;
            // クエストボタンに表示されるバッジ
            switch (setId)
            {
                // イベント
                case 1:
                    switch (generalId)
                    {
                        case 1:
                            eventImage.sprite = autumnSpreite;
                            break;
                        case 2:
                            eventImage.sprite = manyFlowerSprite;
                            break;
                        case 3:
                            eventImage.sprite = maizousenka2Sprite;
                            break;
                        // ふゆのひの妖束
                        case 4:
                            eventImage.sprite = fuyunohinoyakusokuSprite;
                            break;
                        // クリスマス限定イベント
                        case 5:
                            eventImage.sprite = christmas2016Sprite;
                            // 現在クリスマスの画像だけ Y 方向の調整が必要なので個別に計算します
                            baseLocationY = 10.0f;
                            break;
                    }
                    // Example: generalId 5 gives posX = -4 + 0 = -4 and posY = 138 + 10 = 148,
                    // while generalIds 1 to 4 end at (-4, 138).
                    posX = -4.0f + baseLocationX;
                    posY = 138.0f + baseLocationY;
                    break;
            }
            if (eventImage != null)
            {
                // Resizes the image to the pixel size of the chosen sprite, so each sprite shows
                // at its own size.
                eventImage.SetNativeSize();
            }
            gameObject.transform.localPosition = new Vector3(posX, posY, 0);
            TweenNull.Add(gameObject, 1.6f).Then(ShowImage);
        }

        private void ShowImage()
        {
            TweenNull.Add(gameObject, 0.0f).Then(Animetion1);
        }

        private void Animetion1()
        {
            // Durations are frame counts divided by FlashFrameRate. Here it is 4/30 s, about 0.13
            // s, to shrink to scale 0.95 while fading to full alpha.
            TweenSXY.Add(eventImage.gameObject, 4.0f / Constants.FlashFrameRate, 0.95f);
            TweenA.Add(eventImage.gameObject, 4.0f / Constants.FlashFrameRate, 1.0f);
            TweenNull.Add(gameObject, 4.0f / Constants.FlashFrameRate).Then(Animetion2);
        }

        private void Animetion2()
        {
            TweenSXY.Add(eventImage.gameObject, 3.0f / Constants.FlashFrameRate, 1.15f);
            TweenNull.Add(gameObject, 3.0f / Constants.FlashFrameRate).Then(Animetion3);
        }

        private void Animetion3()
        {
            TweenSXY.Add(eventImage.gameObject, 4.0f / Constants.FlashFrameRate, 1.0f);
            // The 4-frame return to scale 1.0 runs during the 49-frame wait. One loop therefore
            // lasts 4 + 3 + 49 = 56 frames, about 1.87 s, before Animetion1 starts again.
            TweenNull.Add(gameObject, 49.0f / Constants.FlashFrameRate).Then(Animetion1);
        }
    }
}
