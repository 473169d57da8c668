/*
 * Fixed settings for building and loading asset bundles: the root folder with its raw-source and
 * excluded subfolders, where built bundles are written outside the project or into streaming
 * assets, the relative paths used at load time, two integer codes that tell external loading from
 * internal loading, and a folder name for each platform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Configs
{
    public class Asset : Config
    {
        public readonly int MAX_TEXTURE_SIZE = 2048;
        public readonly string BUNDLE_ROOT_PATH = "Assets/Bundles";
        public readonly string BUNDLE_SOURCE_DIRECTORY = "Raw";
        public readonly string BUNDLE_EXCLUDE_DIRECTORY = "Exclude";
        public readonly string BUNDLE_EXTERNAL_OUTPUT_PATH = "../bundles";
        /// <summary>
        /// This value is built from Application.streamingAssetsPath when the instance is
        /// constructed, so it follows the platform that is running.
        /// </summary>
        public readonly string BUNDLE_INTERNAL_OUTPUT_PATH = Application.streamingAssetsPath + "/Bundles";
        public readonly string BUNDLE_EXTERNAL_PATH = "sp/bundles";
        public readonly string BUNDLE_INTERNAL_PATH = "Bundles";
        /// <summary>
        /// The two source codes differ only by value, 0 for external and 1 for internal.
        /// </summary>
        public readonly int BUNDLE_FROM_EXTERNAL = 0;
        public readonly int BUNDLE_FROM_INTERNAL = 1;

        /// <summary>
        /// The editor and the player of one OS share a folder, so four names cover six platforms. A
        /// platform that is not listed has no key, so indexing with it throws KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<RuntimePlatform, string> BUNDLE_PLATFORM_DIRECTORY = new Dictionary<RuntimePlatform, string>()
        {
            { RuntimePlatform.Android, "and" },
            { RuntimePlatform.IPhonePlayer, "ios" },
            { RuntimePlatform.OSXEditor, "osx" },
            { RuntimePlatform.OSXPlayer, "osx" },
            { RuntimePlatform.WindowsEditor, "win" },
            { RuntimePlatform.WindowsPlayer, "win" }
        };
    }
}
