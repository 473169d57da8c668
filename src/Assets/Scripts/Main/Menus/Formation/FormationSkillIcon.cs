/*
 * Displays a skill's name and icon on the formation screen. It uses the active-skill icon path
 * when the skill has an active part and the passive path otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
using Models;

/// <summary>
/// 編成画面専用のスキルアイコン
/// </summary>
public class FormationSkillIcon : MonoBehaviour {

	[SerializeField]
	private Image iconImage;	// スキルのアイコン

	[SerializeField]
	private Text nameText;		// スキルの名前


    /// <summary>
    /// アイコンのセットアップ
    /// </summary>
    /// <param name="skillInfo">スキル情報</param>
    public void Setup(Skill skillInfo)
    {

        // アクティブならアクティブスキルのアイコンに、パッシブならパッシブスキルのアイコンにする
        if (skillInfo.active != null)
        {
            // The active part takes precedence, so a skill with both parts shows only its active
            // name and icon.
            nameText.text = skillInfo.active.activeSkillName;
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(Quavibex.ImageHelper.GetActiveSkillIconPath((int)skillInfo.active.activeSkillIconId));

        }else if(skillInfo.passive != null)
        {
            // If both parts are null, the text and sprite keep whatever they held before.
            nameText.text = skillInfo.passive.passiveSkillName;
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(Quavibex.ImageHelper.GetPassiveSkillIconPath((int)skillInfo.passive.passiveSkillIconId));
        }
    }
}
}
