/// <summary>
/// 属性アイコンのセットで使うスクリプト.
/// </summary>
using UnityEngine;
using UnityEngine.UI;

using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// Shows one attribute value with its icon, or "--" with the icon base hidden.
	/// </summary>
	public class AllUnitAttributeIconSet : MonoBehaviour
	{
		[SerializeField]
		Text numText;				// 攻撃力のテキスト
		[SerializeField]
		GameObject iconBase;		// アイコンベース
		[SerializeField]
		AttributeIcon attributeIconPrefab;        // 属性アイコンのプレハブ


		/// <summary>
		/// 設定.
		/// </summary>
		/// <param name="data">Data.</param>
		public void Setup( AllUnitComponet.AttributeData data, bool equipments = true )
		{
			// A type of 0 means no attribute, and passing equipments as false forces the
			// placeholder even when a type is set.
			if( data.type != 0 && equipments )
			{
				numText.text = data.num.ToString();

				// 生成
				AttributeIcon icon = Instantiate( attributeIconPrefab );
				// Parenting first and then resetting local position and scale centres the icon in
				// iconBase at prefab size.
				icon.transform.SetParent( iconBase.transform );
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = Vector3.one;
				icon.ChangeTexture( AllUnitComponet.GetAttributeIconName(data.type) );

			}else{
				numText.text = "--";
				iconBase.SetActive( false );
			}
		}
	}
}
