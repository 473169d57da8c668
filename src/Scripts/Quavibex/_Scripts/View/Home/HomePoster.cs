/*
 * Loads a poster image from the imageUrl in Models.Poster through AssetBundleService. The texture
 * becomes a sprite covering the whole texture with a centred pivot, and the Image is then resized
 * to its native size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class HomePoster : MonoBehaviour
    {
        private Image image;
        public Image Image
        {
            get
            {
                // Falls back to the Image on this GameObject whenever the field is null.
                return image == null ? base.GetComponent<Image>() : image;
            }
        }
        public IEnumerator Setup(Models.Poster posterInfo)
        {
            yield return SingletonComponent<AssetBundleService>.Instance.LoadExternalAsync(posterInfo.imageUrl, (texture) =>
            {
                Image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
            });
            // SetNativeSize runs after the load coroutine has finished.
            if (Image != null)
                Image.SetNativeSize();
        }
    }
}
