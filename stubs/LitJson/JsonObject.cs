// Stand-in for LitJson. The game names LitJson.JsonObject only in `using Json = LitJson.JsonObject;`,
// an alias that the game's own Quavibex.Json shadows inside namespace Quavibex, so the type
// is never used: it only has to exist.
namespace LitJson
{
	public sealed class JsonObject
	{
	}
}
