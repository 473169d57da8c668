/*
 * String helpers for asset paths that use "/" separators.
 */
using System.Linq;
using System.Collections.Generic;

namespace Quavibex
{
    /// <summary>
    /// アセットのパスを取得するヘルパー
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// アセットバンドルが配置されているルートパスを取得する。
        /// </summary>
        public static string GetAssetPath()
        {
            var platform = string.Empty;
            // The platform segment is fixed to "android" whatever platform is running.
            platform = "android";
            return Combine(ConfigService.Instance.General.AssetUri, platform);
        }

        /// <summary>
        /// 拡張子を除いたパスを取得する。
        /// </summary>
        public static string GetPathWithoutExtension(string path)
        {
            // ChangeExtension with null drops only the last extension: "a/b.png" becomes "a/b".
            return System.IO.Path.ChangeExtension(path, null);
        }

        /// <summary>
        /// アセットパスからアセットバンドルパスを取得する。
        /// </summary>
        public static string AssetPathToBundlePath(string assetPath)
        {
            assetPath = assetPath.Trim('/');
            // Keeps the first two segments as the bundle path: "/Characters/10/Raw/x.png" becomes
            // "Characters/10".
            var paths = assetPath.Split('/').Take(2).ToArray();
            return string.Join("/", paths);
        }

        /// <summary>
        /// /で区切られた文字列を結合する。
        /// </summary>
        public static string Combine(params string[] paths)
        {
            // A single part is returned untrimmed, and a call with no parts returns null.
            if (paths.Length <= 1)
                return paths.FirstOrDefault();
            var realPaths = new List<string>();
            for (int i = 0; i < paths.Length; i++)
            {
                string path = paths[i];
                // Each part loses its leading and trailing slashes, and parts that become empty
                // are dropped, so ("a/", "/b/", "") gives "a/b".
                var trimmedPath = path.Trim('/');
                if (!string.IsNullOrEmpty(trimmedPath))
                    realPaths.Add(trimmedPath);
            }
            return string.Join("/", realPaths.ToArray());
        }
    }
}
