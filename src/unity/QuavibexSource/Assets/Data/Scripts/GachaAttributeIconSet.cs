/*
 * Shows one attribute. When its type is not TypeNone and equipments is true, the count is shown
 * with a new icon under iconBase; otherwise the text becomes "--" and iconBase is hidden.
 */
using UnityEngine;
using Quavibex;
using Quavibex.Models;
using UnityEngine.UI;

namespace Quavibex
{
public class GachaAttributeIconSet : MonoBehaviour {

    [SerializeField]
	private Text numText;

	[SerializeField]
	private GameObject iconBase;

	[SerializeField]
	private AttributeIcon attributeIconPrefab;

	public void Setup(AllUnitComponet.AttributeData data, bool equipments = true){

		if(data.type != AllUnitComponet.eAttributeType.TypeNone && equipments == true){
			numText.text = data.num.ToString();

			var attributeIcon = UnityEngine.Object.Instantiate(attributeIconPrefab);
			attributeIcon.transform.SetParent(iconBase.transform, false);
			attributeIcon.ChangeTexture(AllUnitComponet.GetAttributeIconName(data.type));
			return;
		}
		numText.text = "--";
		iconBase.SetActive(false);
	}

}

}
