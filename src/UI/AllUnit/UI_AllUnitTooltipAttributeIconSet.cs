/*
 * Shows one attribute entry in a tooltip: its count as text, and an icon whose texture name
 * AllUnitComponet.GetAttributeIconName derives from the attribute type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class AllUnitTooltipAttributeIconSet : MonoBehaviour 
	{
		[SerializeField]
		private Text numText;

		[SerializeField]
		private AttributeIcon attributeIcon;

		public void Setup(AllUnitComponet.AttributeData data)
		{
			this.numText.text = data.num.ToString();
			attributeIcon.ChangeTexture(AllUnitComponet.GetAttributeIconName(data.type));
		}
	}
}
