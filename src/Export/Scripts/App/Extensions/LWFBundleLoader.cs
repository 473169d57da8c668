/*
 * Supplies LWF animation data and textures from two static caches that are filled by HTTP
 * downloads under the temporary URI's "lwf" folder. SetupUri has to run before LoadBytes or
 * LoadTexture, because GetUri builds every download address from baseUri. DataLoader and
 * TextureLoader answer from those caches first. Otherwise they look the file up in asset bundles,
 * first at the given path and then under SkillLwf, and return null when neither has it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex
{
    public class LWFBundleLoader
    {
        private static string baseUri;
        public LWFBundleLoader(){}

        /// <summary>
        /// Keys whose download has already started. They are checked together with the result
        /// dictionaries, so a repeated call returns at once, even while the first download is still
        /// running. A failed download leaves its key here and stores nothing.
        /// </summary>
        static List<string> loadedBytesKeys = new List<string>();
        static List<string> loadedTexturesKeys = new List<string>();
        static Dictionary<string, byte[]> bytes = new Dictionary<string, byte[]>();
        static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// When positive, GetSkillLwfPath uses this value in place of its argument; the default of
        /// -1 leaves the argument in effect.
        /// </summary>
        public static long skillId = -1;

        public static void SetupUri(){
            baseUri = PathHelper.Combine(ConfigService.Instance.General.TemporaryUri, "lwf");
        }

        public static IEnumerator LoadBytes(string fileName)
        {
            if(loadedBytesKeys.Contains(fileName) || bytes.ContainsKey(fileName))
                yield break;
            loadedBytesKeys.Add(fileName);
            var uri = GetUri(fileName);
            using (var www = new WWW(uri))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error)){
                    Debug.Log(www.error); 
                    yield break;
                }
                bytes.Add(fileName, www.bytes);
            }
        }

        public static IEnumerator LoadTexture(string fileName)
        {
            // Textures are keyed without their extension, which is the same form TextureLoader
            // looks up: "123/123.png" is stored as "123/123".
            var key = PathHelper.GetPathWithoutExtension(fileName);
            if(loadedTexturesKeys.Contains(key) || textures.ContainsKey(key))
                yield break;
            loadedTexturesKeys.Add(key);
            var uri = GetUri(fileName);

            using (var www = new WWW(uri))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error)){
                    Debug.Log(www.error); 
                    yield break;
                }
                textures.Add(key, www.textureNonReadable);
            }
        }

        public static byte[] DataLoader(string fileName){
            if(bytes.ContainsKey(fileName))
                return bytes[fileName];

            // Ensures exactly one ".bytes" suffix, so both "7/7" and "7/7.bytes" become
            // "7/7.bytes".
            var bytesPath = fileName.Replace(".bytes", string.Empty) + ".bytes";

            TextAsset asset = null;

            // まずはskillXXXXX/skillXXXXX フォルダを優先する。
            asset = AssetBundleService.Instance.LoadAsset<TextAsset>(bytesPath, BundleCacheLevel.MIN, false);
            if (asset != null)
                return asset.bytes;

            // なければSkillLwfフォルダを参照する。
            asset = AssetBundleService.Instance.LoadAsset<TextAsset>(PathHelper.Combine("SkillLwf", bytesPath), BundleCacheLevel.MIN, false);
            if (asset != null)
                return asset.bytes;

            return null;
        }

        public static Texture2D TextureLoader(string fileName){
            var key = PathHelper.GetPathWithoutExtension(fileName);
            if(textures.ContainsKey(key))
                return textures[key];
            
            var textureName = fileName.Replace(".png", string.Empty) + ".png";

            Texture2D texture = null;

            // まずはskillXXXXX/skillXXXXX フォルダを優先する。
            texture = AssetBundleService.Instance.LoadAsset<Texture2D>(textureName, BundleCacheLevel.MIN, false);
            if(texture != null)
            {
                return texture;
            }

            // なければSkillLwfフォルダを参照する。
            texture = AssetBundleService.Instance.LoadAsset<Texture2D>(PathHelper.Combine("SkillLwf", textureName), BundleCacheLevel.MIN, false);
            if(texture != null)
            {
                return texture;
            }

            return null;
        }

        public static void TextureUnloader(Texture2D texture){
        }

        public static string GetSkillLwfPath(long skillId){
            // Example: with the field set to 5 and an argument of 9, the result is "5/5.bytes";
            // with the field at -1, it is "9/9.bytes".
            if (LWFBundleLoader.skillId > 0)
                skillId = LWFBundleLoader.skillId;
            return string.Format("{0}/{0}.bytes", skillId);
        }

        public static string GetSkillTexturePath(long skillId){
            return string.Format("{0}/{0}.png", skillId);
        }

        public static string GetUri(string fileName)
        {
            // Joins the parts with a plain "/" instead of PathHelper.Combine, so a fileName that
            // starts with "/" yields a double slash.
            return string.Format("{0}/{1}", baseUri, fileName);
        }
    }
}
