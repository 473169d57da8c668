/*
 * Reads a delivered asset index: the bytes are Base64 text that is AES-decrypted, gunzipped and
 * parsed as JSON. Each bundle entry then becomes a Manifest holding its name, parsed Hash128 and
 * asset list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Quavibex.AssetBundleManager
{
	/// <summary>
	/// アセットバンドルのインデックス: バンドル毎の名前・ハッシュ・含まれるアセット
	/// 配信データは {"name", "bundles":[{"name","hash","assets":[...]}]} のJSONをgzipしてAES暗号化、Base64にしたもの
	/// </summary>
	public class AssetIndex
	{
		public const string EncryptKey = "qvx-asset-index-key-0123456789ab";
		public const string EncryptIV = "qvx-asset-iv-016";

		public class Manifest
		{
			public string Name { get; private set; }
			public Hash128 Hash { get; private set; }
			public List<string> Assets { get; private set; }

			public Manifest(JsonDictionary raw)
			{
				Name = (string)raw["name"];
				Hash = Hash128.Parse((string)raw["hash"]);
				Assets = new List<string>();
				// Assets keeps the order of the entry's assets array.
				foreach (var asset in (JsonCollection)raw["assets"]) {
					Assets.Add((string)asset);
				}
			}
		}

		public string Name { get; private set; }
		public List<Manifest> Manifests { get; private set; }

		public static AssetIndex ConvertByEncryptByte(byte[] bytes)
		{
			// The steps run in a fixed order: Base64 decoding and AES decryption, then gunzip,
			// then JSON parsing. This reverses how the payload was packed, so no step can be
			// moved.
			var decrypted = EncryptHelper.Decrypt(Encoding.UTF8.GetString(bytes), EncryptKey, EncryptIV);
			var json = Encoding.UTF8.GetString(GzipHelper.Decompress(decrypted));
			var raw = (JsonDictionary)Json.Deserialize(json);
			var index = new AssetIndex { Name = (string)raw["name"], Manifests = new List<Manifest>() };
			foreach (var bundle in (JsonCollection)raw["bundles"]) {
				index.Manifests.Add(new Manifest(bundle));
			}
			return index;
		}
	}
}
