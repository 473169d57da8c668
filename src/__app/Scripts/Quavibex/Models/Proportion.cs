/*
 * Holds a rectangle position and size read from JSON; width and height start at 360 and 270, which
 * remain only when Initialize gets a null raw.
 */
namespace Quavibex.Models
{
	public class Proportion : Model
	{
		public class Constants
		{
			public const long DefaultCenterX  = 0;
			public const long DefaultCenterY  = 0;
			public const long DefaultWidth  = 360;
			public const long DefaultHeight = 270;
		}

		public long x;
		public long y;
		public long width = Constants.DefaultWidth;
		public long height = Constants.DefaultHeight;

		public Proportion(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			if (raw == null) return;
			x = (long)raw["x"];
			y = (long)raw["y"];
			width = (long)raw["width"];
			height = (long)raw["height"];
		}
	}
}
