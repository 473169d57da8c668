/*
 * Displays one recipe attribute as its numeric value plus an icon whose texture key is looked up
 * by attributeType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyAttributeData : MonoBehaviour
	{
		[SerializeField]
		private AttributeIcon attributePrefab;
		[SerializeField]
		private Text attributeText;

		private Models.Recipe.Attribute attribute;

		private string[] AttributeKey = { "fire", "water", "wind", "thunder", "earth", "holy", "dark" };

		public void Setup(Models.Recipe.Attribute attribute)
		{
			this.attribute = attribute;
			attributeText.text = this.attribute.value.ToString();

			AttributeIcon core = Instantiate(attributePrefab);
			core.transform.SetParent(this.transform, false);
			// attributeType is used directly as an index into AttributeKey, so only 0 to 6 are
			// valid and any other value throws.
			core.ChangeTexture(AttributeKey[this.attribute.attributeType]);


		}

		public int GetAttributeType()
		{
			// Returns -1 until Setup has stored an attribute.
			int type = attribute == null ? -1 : attribute.attributeType;
			return type;
		}
	}
}
