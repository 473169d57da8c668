/*
 * Merges loaded AssetIndex manifests into one lookup keyed by bundle name. Bundle-name lookups are
 * direct; asset-path lookups scan the asset list of every manifest.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.AssetBundleManager;

namespace Quavibex
{
	/// <summary>
	/// 読み込んだアセットバンドルのインデックスの集まり
	/// </summary>
	public class AssetIndices
	{
		private readonly Dictionary<string, AssetIndex.Manifest> manifests = new Dictionary<string, AssetIndex.Manifest>();

		public bool Valid { get { return manifests.Count > 0; } }

		public void Add(AssetIndex index)
		{
			foreach (var manifest in index.Manifests) {
				// A later index replaces any earlier manifest with the same name.
				manifests[manifest.Name] = manifest;
			}
		}

		/// <summary>
		/// バンドル名がインデックスに含まれるか
		/// </summary>
		public bool ContainsKey(string bundleName)
		{
			return manifests.ContainsKey(bundleName);
		}

		public AssetIndex.Manifest GetManifestFromIndex(string bundleName)
		{
			AssetIndex.Manifest manifest;
			return manifests.TryGetValue(bundleName, out manifest) ? manifest : null;
		}

		/// <summary>
		/// アセットのパス(の末尾)を含むバンドルを探す
		/// </summary>
		public AssetIndex.Manifest GetManifestFromList(string assetPath)
		{
			// This is a suffix match: the first manifest with an entry ending in the path wins,
			// and dictionary order decides between several matches.
			return manifests.Values.FirstOrDefault(i => i.Assets.Any(asset => asset.EndsWith(assetPath)));
		}

		public bool TyrGetAssetBundleName(string assetPath, out AssetIndex.Manifest manifest)
		{
			manifest = manifests.Values.FirstOrDefault(i => i.Assets.Contains(assetPath));
			return manifest != null;
		}
	}
}
