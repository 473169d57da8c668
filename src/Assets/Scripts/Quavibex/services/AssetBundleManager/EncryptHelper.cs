/*
 * Provides AES-CBC with PKCS7 padding over Base64 text. It also makes MD5 hex digests, which
 * derive per-request keys from a base key, a session id and a fresh GUID nonce.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Quavibex.AssetBundleManager
{
	/// <summary>
	/// 通信とアセットの暗号化 (AES-256-CBC, Base64) とハッシュ
	/// </summary>
	public static class EncryptHelper
	{
		/// <summary>
		/// リクエスト毎の使い捨て値
		/// </summary>
		public static string GetNonce()
		{
			// The "N" format gives 32 hex digits with no hyphens.
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// 共通鍵・セッション・nonceから通信用の鍵(32文字)を作る
		/// </summary>
		public static string GenerateKey(string baseKey, string sessionId, string nonce)
		{
			// MD5 gives 16 bytes, written as 32 hex characters. Used as a key in Create, that is
			// 32 UTF-8 bytes, which selects AES-256.
			return Md5hex(baseKey + sessionId + nonce);
		}

		public static string Md5hex(string text)
		{
			using (var md5 = MD5.Create()) {
				// A null text is hashed as the empty string instead of throwing.
				var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				var builder = new StringBuilder();
				foreach (var b in hash) {
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString();
			}
		}

		public static string Encrypt(string text, string key, string iv)
		{
			return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(text), key, iv));
		}

		public static byte[] Encrypt(byte[] bytes, string key, string iv)
		{
			using (var aes = Create(key, iv))
			using (var encryptor = aes.CreateEncryptor()) {
				return encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
			}
		}

		public static byte[] Decrypt(string text, string key, string iv)
		{
			var bytes = Convert.FromBase64String(text);
			using (var aes = Create(key, iv))
			using (var decryptor = aes.CreateDecryptor()) {
				return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
			}
		}

		private static Aes Create(string key, string iv)
		{
			var aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Encoding.UTF8.GetBytes(key);
			// Key and IV are the UTF-8 bytes of the strings. The key must come to 16, 24 or 32
			// bytes and the IV to 16, or the setters throw.
			aes.IV = Encoding.UTF8.GetBytes(iv);
			return aes;
		}
	}
}
