/*
 * Turns asset paths into the forms the bundle system expects: ComplementBasePath prefixes the
 * configured bundle source directory, and PathToAssetBundleName strips slashes and the extension,
 * then lowercases the result.
 */
namespace Quavibex.AssetBundleManager
{
	/// <summary>
	/// アセットパスとアセットバンドル名の変換
	/// </summary>
	public static class AssetBundleHelper
	{
		/// <summary>
		/// バンドル元のディレクトリからのパスを補完する (例: "Icons/a.png" → "Assets/Bundles/Raw/Icons/a.png")
		/// </summary>
		public static string ComplementBasePath(string assetPath)
		{
			var asset = ConfigService.Instance.Asset;
			var basePath = PathHelper.Combine(asset.BUNDLE_ROOT_PATH, asset.BUNDLE_SOURCE_DIRECTORY);
			var path = assetPath.TrimStart('/');
			// A path already under the base directory is returned unchanged, so calling this twice
			// does not double the prefix.
			return path.StartsWith(basePath + "/") ? path : PathHelper.Combine(basePath, path);
		}

		/// <summary>
		/// アセットパスからアセットバンドル名を得る (小文字、拡張子なし)
		/// </summary>
		public static string PathToAssetBundleName(string assetPath)
		{
			return PathHelper.GetPathWithoutExtension(assetPath.Trim('/')).ToLowerInvariant();
		}
	}
}
