/*
 * Sets up an animated background from its name: a static sprite plus under and over LWF layers.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Random = UnityEngine.Random;

namespace Quavibex
{
	public class TalkBackground : MonoBehaviour
	{
		[SerializeField] private Image image;
		[SerializeField] private UILWFPlayer under;
		[SerializeField] private UILWFPlayer over;

		public void SetImage(string backgroundName){
			// For "forest" this loads "AnimateBG/forest/forest.png".
			image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
				string.Format("AnimateBG/{0}/{0}.png", backgroundName));

			var lwfPath = string.Format("AnimateBG/{0}/{0}", backgroundName);
			// Both players load the same path, for example "AnimateBG/forest/forest". They are
			// given "forest_under" and "forest_over" as the second argument.
			under.Load(lwfPath, string.Format("{0}_under", backgroundName));
			over.Load(lwfPath, string.Format("{0}_over", backgroundName));
		}
	}
}
