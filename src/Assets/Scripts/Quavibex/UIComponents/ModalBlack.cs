/*
 * Covers the view with a dark overlay image. Mask uses plain translucent black when IsSP is true,
 * or otherwise captures the screen into a texture shown as the image's sprite. The texture is
 * created once, reused and destroyed with the component.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Quavibex;

namespace Quavibex
{
    /// <summary>
    /// モデルなどに暗幕を掛ける
    /// </summary>
    public class ModalBlack : MonoBehaviour
    {
        /// <summary>
        /// 暗幕対象
        /// </summary>
        [SerializeField]
        private Image imageUI = null;

        private Texture2D texture = null;

		void OnDestroy()
		{
			Destroy (this.texture);
		}

        public IEnumerator Mask()
        {
            if (ConfigService.Instance.General.IsSP ()) {
                this.BlackMask ();
            } else {
                yield return this.ScreenshotWait ();
            }
        }

        public void BlackMask()
        {
            // An alpha of 200 out of 255 leaves the scene partly visible; a null material makes
            // the Image use its default one.
            this.imageUI.color = new Color32(0, 0, 0, 200);
            this.imageUI.material = null;
        }

        /// <summary>
        /// スクショ待ち
        /// </summary>
        /// <returns></returns>
        public IEnumerator ScreenshotWait()
        {
            //最初に表示しない
            Color color = this.imageUI.color;
            // The overlay is made transparent so it is not in its own capture; its color is
            // restored afterwards.
            this.imageUI.color = Color.clear;

            // ReadPixels must run after rendering finishes, hence the wait.
            yield return new WaitForEndOfFrame();

            //初回のみテクスチャを作る、以降はやり直しで渡したテクスチャにピクセルを読む
            if (this.texture == null)
            {
				this.texture = new Texture2D (Screen.width, Screen.height);
            }
			this.texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			this.texture.Apply();
			this.imageUI.sprite = Sprite.Create(this.texture, new Rect(0, 0, Screen.width, Screen.height), Vector2.one * .5f);
            //描画を戻す
            this.imageUI.color = color;
        }
    }
}
