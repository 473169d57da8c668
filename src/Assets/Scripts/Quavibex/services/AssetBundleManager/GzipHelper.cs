/*
 * Inflates a gzip byte array into a new array, and returns null for null input.
 */
using System.IO;
using System.IO.Compression;

namespace Quavibex.AssetBundleManager
{
	/// <summary>
	/// gzipの展開
	/// </summary>
	public static class GzipHelper
	{
		public static byte[] Decompress(byte[] bytes)
		{
			if (bytes == null) {
				return null;
			}
			using (var input = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using (var output = new MemoryStream()) {
				input.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
