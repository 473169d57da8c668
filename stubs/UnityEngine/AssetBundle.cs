// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest and Hash128. A bundle holds no
// data: each asset asked of it is a blank placeholder named after the asset's file name
// (see SceneBuilder.Placeholder), made once and handed out again on later loads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

		internal AssetBundle(string name) { this.name = name; }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			var key = type.FullName + "|" + name;
			if (!m_loaded.TryGetValue(key, out var asset) || asset == null) {
				asset = SceneBuilder.Placeholder(type, Path.GetFileNameWithoutExtension(name));
				m_loaded[key] = asset;
			}
			return asset;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var request = new AssetBundleRequest(LoadAsset(name, type));
			request.Complete();
			return request;
		}

		/// <summary>Destroys the bundle and, when asked, every asset loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) {
				foreach (var asset in m_loaded.Values) {
					if (asset != null) DestroyImmediate(asset is Component c ? c.gameObject : asset);
				}
			}
			m_loaded.Clear();
			DestroyImmediate(this);
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; }
		public Object asset { get; }
	}

	/// <summary>A 128-bit hash, written as 32 hex digits.</summary>
	public struct Hash128 : IEquatable<Hash128>
	{
		readonly uint m_u0, m_u1, m_u2, m_u3;

		public Hash128(uint u0, uint u1, uint u2, uint u3) { m_u0 = u0; m_u1 = u1; m_u2 = u2; m_u3 = u3; }

		/// <summary>Reads up to 32 hex digits (missing ones count as 0); other text gives an all-zero hash.</summary>
		public static Hash128 Parse(string hashString)
		{
			var s = (hashString ?? "").Trim();
			if (s.Length > 32) s = s.Substring(0, 32);
			s = s.PadRight(32, '0');
			var u = new uint[4];
			for (int i = 0; i < 4; i++) {
				if (!uint.TryParse(s.Substring(i * 8, 8), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out u[i])) return new Hash128();
			}
			return new Hash128(u[0], u[1], u[2], u[3]);
		}

		public override string ToString() { return m_u0.ToString("x8") + m_u1.ToString("x8") + m_u2.ToString("x8") + m_u3.ToString("x8"); }
		public bool Equals(Hash128 other) { return m_u0 == other.m_u0 && m_u1 == other.m_u1 && m_u2 == other.m_u2 && m_u3 == other.m_u3; }
		public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
		public override int GetHashCode() { return HashCode.Combine(m_u0, m_u1, m_u2, m_u3); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}
}
