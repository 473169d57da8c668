/*
 * Places and animates an event badge on the home screen. Setup chooses a sprite from generalId for
 * setId 1 and 4, and moves the badge to a fixed local position for each setId. After a 1.6 s delay
 * it starts an endless pulse loop chained through Uween tweens. Durations are frame counts divided
 * by 30, for example 4 frames is about 0.13 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex {
	public class HomeEventBadge : MonoBehaviour{
		private static class Constants {
			public const int FlashFrameRate = 30;
		}

		[SerializeField] private Image			eventImage;		// イベント画像
		[SerializeField] private Sprite			trustSprite1;
		[SerializeField] private Sprite			trustSprite2;
		[SerializeField] private Sprite			trustSprite3;
		[SerializeField] private Sprite			autumnSpreite;
		[SerializeField] private Sprite			kangeisaiSprite;
		[SerializeField] private Sprite			manyFlowerSprite;
		[SerializeField] private Sprite			maizousenka2Sprite;
		[SerializeField] private Sprite			fuyunohinoyakusokuSprite;
		[SerializeField] private Sprite			christmas2016Sprite;

		/// <summary>
	    /// イベントバナー画像設定
	    /// </summary>
	    public void Setup(int generalId, int setId) {
			float x = 0f;
			float y = 0f;
			// Only the Y offset is ever changed, to 10 for generalId 6, which moves that badge
			// from -132 to -122.
			float eventOffsetX=0;
			float eventYOffsetX=0;

			// An unlisted setId keeps x and y at 0 and leaves the sprite as it was.
			switch (setId) {
				case 1:// 貸本イベント
                    // An unlisted generalId keeps the current sprite but still uses the set 1
                    // position.
                    switch (generalId)
                    {
                        case 1:// 秋のイベント
							this.eventImage.sprite = autumnSpreite;
							break;
                        case 2:// 観月祭
							this.eventImage.sprite = kangeisaiSprite;
                            break;
                        case 3:// 桜たろうの○花まる
							this.eventImage.sprite = manyFlowerSprite;
                            break;
                        case 4:// 舞双仙花2弾
							this.eventImage.sprite = maizousenka2Sprite;
                            break;
                        case 5:// 冬の陰薬さん
							this.eventImage.sprite = fuyunohinoyakusokuSprite;
                            break;

						// クリスマスイベント2016
						case 6:
							this.eventImage.sprite = christmas2016Sprite;
							eventYOffsetX = 10;
							break;
                    }
                    x = 402.0f + eventOffsetX;
					y = -132.0f + eventYOffsetX;
					break;
				case 2:// 仙獣クエスト
					x = 437f;
					y = 68f;

					break;
				case 3://仙獣ガチャ
					x = 320f;
					y = 55f;
					break;

				case 4://信頼
					switch (generalId) {
				case 1: this.eventImage.sprite = this.trustSprite1;
					break;
				case 2: this.eventImage.sprite = this.trustSprite2;
					break;
				case 3: this.eventImage.sprite = this.trustSprite3;
					break;
					}
					x = 234f;
					y = -34f;
					break;
				case 5://祈願絵馬
					x = 234f;
					y = -158f;
					break;
				case 6:// 祈悠邸カットインバナー
					x = 318f;
					y = -243f;
					break;
			}

			if (this.eventImage != null) {
				// Resizes the image to the chosen sprite's pixel size, so badges with different
				// art keep their natural dimensions.
				this.eventImage.SetNativeSize();
			}

			this.gameObject.transform.localPosition = new Vector3(x, y, 0);

			// TweenNull works purely as a timer here. ShowImage then hands straight on to
			// Animetion1 with no extra wait.
			TweenNull.Add(gameObject, 1.6f).Then(ShowImage);
		}

		// Imageを表示する
	    private void ShowImage() {
		    TweenNull.Add(gameObject, 0.0f).Then(Animetion1);
	    }

		/// <summary>
	    /// アニメーション1
	    /// </summary>
	    private void Animetion1() {
		    // The scale and alpha tweens run together. The null tween of the same length triggers
		    // the next phase.
		    TweenSXY.Add(eventImage.gameObject, 4.0f / (float)Constants.FlashFrameRate, 0.95f);
		    TweenA.Add(eventImage.gameObject, 4.0f / (float)Constants.FlashFrameRate, 1.00f);
		    TweenNull.Add(gameObject, 4.0f / (float)Constants.FlashFrameRate).Then(Animetion2);
	    }

	    /// <summary>
	    /// アニメーション2
	    /// </summary>
	    private void Animetion2() {
		    TweenSXY.Add(eventImage.gameObject,	6.0f / (float)Constants.FlashFrameRate,	1.15f	); 
		    TweenNull.Add(gameObject, 6.0f / (float)Constants.FlashFrameRate ).Then(Animetion3);
	    }

	    /// <summary>
	    /// アニメーション3
	    /// </summary>
	    private void Animetion3() {
		    TweenSXY.Add(eventImage.gameObject,	8.0f / (float)Constants.FlashFrameRate,	1.00f	);
		    // The settle tween takes 8 frames, but the next pulse waits 49. One cycle is 4 + 6 +
		    // 49 = 59 frames, about 1.97 s.
		    TweenNull.Add(gameObject, 49.0f / (float)Constants.FlashFrameRate ).Then(Animetion1);
	    }
	}
}
