/*
 * Builds .wav asset paths with the name as both folder and file: "title" gives
 * "Bgm/title/title.wav", and sound effects use the Sound folder in the same way.
 */
namespace Quavibex
{
    /// <summary>
    /// サウンドアクセス用のヘルパー
    /// </summary>
    public static class SoundHelper
    {
        /// <summary>
        /// BGMのパスを取得する。
        /// </summary>
        public static string GetBgmPath(string bgmName)
        {
            return string.Format("Bgm/{0}/{0}.wav", bgmName);
        }

        /// <summary>
        /// SoundEffectのパスを取得する。
        /// </summary>
        public static string GetSoundPath(string soundName)
        {
            return string.Format("Sound/{0}/{0}.wav", soundName);
        }
    }
}
