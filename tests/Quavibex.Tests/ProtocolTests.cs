/*
 * Tests parts of the client on their own, without a Game: the request encryption helpers, the
 * asset index served by the server, and the conversions of the JSON reader.
 */
using System.Net.Http;
using System.Text;
using Quavibex.AssetBundleManager;
using Xunit;

namespace Quavibex.Tests
{
	// The rules the client's requests and asset loading rest on.
	public class ProtocolTests
	{
		[Fact]
		public void RequestDataEncryptsUnderAKeyOfItsOwnSessionAndNonce()
		{
			// The key is derived from a base, a session and a nonce. Decrypting with the same key
			// and IV gives the JSON back, while changing the nonce or the session must change the
			// key and so the ciphertext.
			var key = EncryptHelper.GenerateKey("base", "session-1", "nonce-1");
			var data = EncryptHelper.Encrypt("{\"method\":\"Home.Get\"}", key, "quavibex-rpc-iv!");

			Assert.Equal("{\"method\":\"Home.Get\"}", Encoding.UTF8.GetString(EncryptHelper.Decrypt(data, key, "quavibex-rpc-iv!")));
			Assert.NotEqual(key, EncryptHelper.GenerateKey("base", "session-1", "nonce-2"));
			Assert.NotEqual(data, EncryptHelper.Encrypt("{\"method\":\"Home.Get\"}", EncryptHelper.GenerateKey("base", "session-2", "nonce-1"), "quavibex-rpc-iv!"));
			// The expected value is the standard MD5 of "abc" in lowercase hex.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", EncryptHelper.Md5hex("abc"));
		}

		[Fact]
		public async System.Threading.Tasks.Task TheMainIndexFindsEachViewsBundleFromItsScenePath()
		{
			using (var server = new GameServer.Server(Game.FreePort())) {
				server.Start();
				// The index bytes are read over plain HTTP and decoded by ConvertByEncryptByte
				// before they are added.
				var bytes = await new HttpClient().GetByteArrayAsync(server.BaseUrl + "/assets/android/" + Engine.MainIndexName + "?1");
				var indices = new AssetIndices();
				indices.Add(AssetIndex.ConvertByEncryptByte(bytes));

				// A scene path maps to its bundle name in lowercase; an unknown scene gives null
				// instead of throwing.
				Assert.Equal("views/homeview", indices.GetManifestFromList("/HomeView.unity").Name);
				Assert.True(indices.ContainsKey("views/homeview"));
				Assert.True(indices.TyrGetAssetBundleName("Assets/Bundles/Raw/Views/TitleView.unity", out var manifest));
				// A manifest's hash equals the MD5 hex of its bundle name.
				Assert.Equal(EncryptHelper.Md5hex("views/titleview"), manifest.Hash.ToString());
				Assert.Null(indices.GetManifestFromList("/NoSuchView.unity"));
			}
		}

		[Fact]
		public void AnswersAreReadWithTheGamesTypingRules()
		{
			// Values that arrive as strings are read through the dictionary's conversions: "12"
			// casts to 12, "1" to true and 0 to false. GetValue returns the given default for a
			// missing key.
			var answer = (JsonDictionary)Json.Deserialize("{\"count\":\"12\",\"flag\":\"1\",\"off\":0,\"name\":\"a\"}");

			Assert.Equal(12, (int)answer["count"]);
			Assert.True((bool)answer["flag"]);
			Assert.False((bool)answer["off"]);
			Assert.Equal(7L, answer.GetValue("missing", 7L));
			Assert.Equal("a", answer.GetValue("name", "x"));
		}
	}
}
