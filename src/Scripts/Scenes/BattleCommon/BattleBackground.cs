/*
 * Shows a battle backdrop made of a static sprite plus two LWF animation layers, one under and one
 * over, and tints all three together. SetImage loads the sprite from an asset bundle, and both LWF
 * layers from one folder derived from the background name.
 */
using UnityEngine;

namespace Quavibex.Battle
{
	public class BattleBackground : MonoBehaviour
	{
		[SerializeField]
		private SpriteRenderer image;
		[SerializeField]
		private LWFPlayer background;
		[SerializeField]
		private LWFPlayer foreground;
		
		private Color color = Color.white;
		/// <summary>
		/// The setter tints the sprite with the full color and passes only RGB to the LWF layers as
		/// a ColorTransform, so alpha affects the sprite alone. Null layers are skipped.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				var colorTransform = new LWF.ColorTransform(value.r, value.g, value.b);
				image.color = value;
				color = value;
				if(background != null)
				{
					background.SetColorTransform(colorTransform);
				}
				if(foreground != null)
				{
					foreground.SetColorTransform(colorTransform);
				}
			}
		}

		public void SetImage(string backgroundName)
		{
			// Example: the name "forest" loads "AnimateBG/forest/forest.png" as the sprite. It
			// then loads the "forest_under" and "forest_over" layers from
			// "AnimateBG/forest/forest".
			image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>( string.Format( "AnimateBG/{0}/{0}.png", backgroundName ), BundleCacheLevel.MIN, false);

			var dir = string.Format( "AnimateBG/{0}/{0}", backgroundName );
			background.Load( dir, string.Format( "{0}_under", backgroundName) );
			foreground.Load( dir, string.Format( "{0}_over", backgroundName) );
		}
	}
}
