/*
 * Fills one attribute slot on the formation screen. Setup either shows the attribute number and
 * spawns one AttributeIcon under iconBase, or shows "--" and hides iconBase when the type is
 * TypeNone or equipments is false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
using AA = AllUnitComponet;

/// <summary>
/// 補正値を表すアイコンの集合の管理クラス
/// </summary>
public class FormationAttributeIconSet : MonoBehaviour {

	[SerializeField]
	private Text numText;

	// 数値を表示するテキストオブジェクト
	[SerializeField]
	private GameObject iconBase;

	// アイコンを配置する親のオブジェクト
	[SerializeField]
	private AttributeIcon attributeIconPrefab; // アイコンを表示するアクティブスキルのプレハブ


    /// <summary>
    /// 補正値仕様に合わせて設定をおこなう
    /// </summary>
    /// <param name="data">補正値データ</param>
    public void Setup(AA.AttributeData data,bool equipments = true)
    {
        if (data.type != AA.eAttributeType.TypeNone&&equipments)
        {
            // タイプがNONEでない場合のみ表示
            numText.text = data.num.ToString();
            // A new icon instance is created and parented on each call through this branch;
            // existing children of iconBase are not cleared here.
            AttributeIcon obj = Instantiate(attributeIconPrefab);
            obj.transform.SetParent(iconBase.transform, false);
            obj.ChangeTexture(AA.GetAttributeIconName(data.type));
        }
        else
        {
            numText.text = "--";
            iconBase.SetActive(false);
        }
    }
}
}
