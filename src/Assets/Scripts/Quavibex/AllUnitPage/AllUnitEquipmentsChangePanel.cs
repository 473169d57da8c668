/*
 * Shows a before-and-after comparison of two equipment items, and each side has a name label, a
 * spawned equipment icon, a spawned job icon and an optional favorite-number badge. Awake puts
 * both sides in their empty state. SetupBefore and SetupAfter fill a side, and NoSetBefore and
 * NoSetAfter clear it again. Each spawned equipment icon stores a side index (0 for before, 1 for
 * after) and hover callbacks into this panel. On hover, OnEquipIconMouseEvent picks one of six
 * tooltips from the item's attack and defence attributes, and SetTooltip moves it over that side;
 * on mouse-out every tooltip is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 装備詳細画面用パネルスクリプト
    /// </summary>
    public class AllUnitEquipmentsChangePanel : MonoBehaviour
    {
        /// <summary>
        /// 定数
        /// </summary>
        private static class Constants
        {
            // ツールチップ用
            public const float DefoToolThipX = -54;
            public const float DefoToolThipY = 72;

            /// <summary>
            /// This is the horizontal step between the two icon slots, and SetTooltip multiplies it
            /// by the side index. Index 0 puts the tooltip at x = -54, and index 1 puts it at -54 +
            /// 231 = 177, with y fixed at 72.
            /// </summary>
            public const float IconSizeX = 231;
        }

        // 前装備
        [SerializeField] private Text beforeNameText;
        /// <summary>
        /// Each icon base is a container whose children are all destroyed before a new icon is
        /// spawned, so a filled side ends up showing one equipment icon and at most one job icon.
        /// </summary>
        [SerializeField] private GameObject beforeEquipmentsIconBase;
        [SerializeField] private GameObject beforeJobIconBase;
        [SerializeField] private AllUnitFavoriteNumIcon beforeFavoriteIcon;

        // 後装備
        [SerializeField] private Text afterNameText;
        [SerializeField] private GameObject afterEquipmentsIconBase;
        [SerializeField] private GameObject afterJobIconBase;
        [SerializeField] private AllUnitFavoriteNumIcon afterFavoriteIcon;

        /// <summary>
        /// This prefab must carry an AllUnitEquipmentsIcon component, because SetEquipmentsIcon
        /// reads it with GetComponent and uses it without a check.
        /// </summary>
        [SerializeField] private GameObject equipmentsIconPrefab;
        [SerializeField] private JobIcon jobIconPrefab;

        // ツールチップ
        [SerializeField] private AllUnitEquipmentsAllTooltip tooltipEquipmentsAll1;
        /// <summary>
        /// All1 is used when the item has an attack attribute and one to three defence attributes;
        /// All2 is used when it has more than three.
        /// </summary>
        [SerializeField] private AllUnitEquipmentsAllTooltip tooltipEquipmentsAll2;
        [SerializeField] private AllUnitEquipmentsNameTooltip tooltipEquipmentsName;
        [SerializeField] private AllUnitEquipmentsActiveTooltip tooltipEquipmentsBattle;
        /// <summary>
        /// Support1 is used when the item has no attack attribute and one to three defence
        /// attributes; Support2 is used when it has more than three.
        /// </summary>
        [SerializeField] private AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport1;
        [SerializeField] private AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport2;
        [SerializeField] private UILWFPlayer arrowLwf;

        // 初期化
        private void Awake()
        {
            // Both sides start in the empty state, so a side that never gets Setup still shows its
            // placeholder label and no badge.
            beforeNameText.text = "装備なし";
            afterNameText.text = "装備未選択";

            afterFavoriteIcon.gameObject.SetActive(false);
            beforeFavoriteIcon.gameObject.SetActive(false);

            arrowLwf.Load(null);
        }

        /// <summary>
        /// 初期設定(前)
        /// </summary>
        /// <param name="equipments"></param>
        public void SetupBefore(Models.Equipments equipments)
        {
            // The equipments argument must not be null, since its name, job id and favorite number
            // are all read directly.
            beforeNameText.text = equipments.equipmentName;

            SetEquipmentsIcon(equipments, beforeEquipmentsIconBase, 0);
            SetJobIcon(equipments.job_id, beforeJobIconBase);
            // A favoriteNum of zero hides the badge. Any other value becomes the badge's texture
            // key as text, so 3 gives "3".
            if (equipments.favoriteNum != 0)
            {
                beforeFavoriteIcon.gameObject.SetActive(true);

                beforeFavoriteIcon.ChangeTexture(equipments.favoriteNum.ToString());
            }
            else
            {
                beforeFavoriteIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 初期設定(後)
        /// </summary>
        /// <param name="equipments"></param>
        public void SetupAfter(Models.Equipments equipments)
        {
            afterNameText.text = equipments.equipmentName;

            // Index 1 tags this icon as the right-hand slot, so hovering it places the tooltip one
            // icon width to the right.
            SetEquipmentsIcon(equipments, afterEquipmentsIconBase, 1);
            SetJobIcon(equipments.job_id, afterJobIconBase);
            if (equipments.favoriteNum != 0)
            {
                afterFavoriteIcon.gameObject.SetActive(true);

                afterFavoriteIcon.ChangeTexture(equipments.favoriteNum.ToString());
            }
            else
            {
                afterFavoriteIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 空設定(前)
        /// </summary>
        public void NoSetBefore()
        {
            beforeNameText.text = "装備なし";
            // Unity's Destroy removes objects only at the end of the frame, so it is safe to call
            // while iterating the transform's children here.
            foreach (Transform child in beforeEquipmentsIconBase.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in beforeJobIconBase.transform)
            {
                Destroy(child.gameObject);
            }

            beforeFavoriteIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// 空設定(後)
        /// </summary>
        public void NoSetAfter()
        {
            afterNameText.text = "装備未選択";
            foreach (Transform child in afterEquipmentsIconBase.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in afterJobIconBase.transform)
            {
                Destroy(child.gameObject);
            }

            afterFavoriteIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// 装備アイコン表示
        /// </summary>
        /// <param name="equipments"></param>
        /// <param name="iconBase"></param>
        /// <param name="index"></param>
        private void SetEquipmentsIcon(Models.Equipments equipments, GameObject iconBase, int index)
        {
            foreach (Transform child in iconBase.transform)
            {
                Destroy(child.gameObject);
            }

            // The icon is created without a parent and then attached. Its local scale and position
            // are reset afterwards so it sits centred at normal size in the base, whatever the
            // base's own transform is.
            var equipmentsIcon = GameObject.Instantiate(equipmentsIconPrefab);
            equipmentsIcon.transform.SetParent(iconBase.transform);
            equipmentsIcon.transform.localScale = Vector3.one;
            equipmentsIcon.transform.localPosition = Vector3.zero;
            var equipmentsIconObject = equipmentsIcon.GetComponent<AllUnitEquipmentsIcon>();

            // The hover callback reads the index back through GetIndex, so SetupIndex must be
            // called on every spawned icon.
            equipmentsIconObject.Setup(equipments);
            equipmentsIconObject.SetupIndex(index);
            equipmentsIconObject.SetEventMouseOver(OnEquipIconMouseEvent);
            equipmentsIconObject.SetEventMouseOut(OffEquipIconMouseEvent);
        }

        private void SetJobIcon(long jobId, GameObject iconBase)
        {
            foreach (Transform child in iconBase.transform)
            {
                Destroy(child.gameObject);
            }

            // A job id of zero leaves the base empty, because its old children were already
            // destroyed above.
            if (0 != jobId)
            {
                var jobIcon = GameObject.Instantiate(jobIconPrefab);
                jobIcon.transform.SetParent(iconBase.transform);
                jobIcon.transform.localPosition = Vector3.zero;
                jobIcon.transform.localScale = new Vector2(0.7f, 0.7f);
                jobIcon.ChangeTexture(jobId.ToString());
            }
        }

        private void OnEquipIconMouseEvent(AllUnitEquipmentsIcon icon)
        {
            // The attack attribute and the defence list come from the same equipment info, and
            // their combination decides which tooltip appears.
            var attack = AllUnitComponet.GetEquipmentsAttackAttribute(icon.GetEquipmentsInfo());
            var defenceList = AllUnitComponet.GetEquipmentsDefenceAttribute(icon.GetEquipmentsInfo()); ;
            var index = icon.GetIndex() ;

            // Decision table: attack with 1–3 defences gives All1, attack with more than 3 gives
            // All2, and attack with none gives Battle. No attack with 1–3 defences gives Support1,
            // with more than 3 gives Support2, and with none gives Name. For example, attack plus
            // 5 defences shows All2.
            if (AllUnitComponet.eAttributeType.TypeNone != attack.type)
            {
                if (0 < defenceList.Count)
                {
                    // 攻撃と防御がある
                    if (defenceList.Count <= 3)
                    {
                        tooltipEquipmentsAll1.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsAll1.gameObject, index);
                    }
                    else
                    {
                        tooltipEquipmentsAll2.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsAll2.gameObject, index);
                    }
                }
                else
                {
                    // 攻撃のみ
                    tooltipEquipmentsBattle.Setup(icon.GetEquipmentsInfo());
                    SetTooltip(tooltipEquipmentsBattle.gameObject, index);
                }
            }
            else
            {
                if (0 < defenceList.Count)
                {
                    // 補助のみ
                    if (defenceList.Count <= 3)
                    {
                        tooltipEquipmentsSupport1.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsSupport1.gameObject, index);
                    }
                    else
                    {
                        tooltipEquipmentsSupport2.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsSupport2.gameObject, index);
                    }
                }
                else
                {
                    // 補助なし
                    tooltipEquipmentsName.Setup(icon.GetEquipmentsInfo());
                    SetTooltip(tooltipEquipmentsName.gameObject, index);
                }
            }
        }

        /// <summary>
        /// This only shows and moves the chosen tooltip and does not hide the others;
        /// OffEquipIconMouseEvent hides them all when the cursor leaves.
        /// </summary>
        private void SetTooltip(GameObject tooltip, int x)
        {
            tooltip.SetActive(true);
            tooltip.transform.localPosition = new Vector3(Constants.DefoToolThipX + (x * Constants.IconSizeX), Constants.DefoToolThipY, 0);
        }

        /// <summary>
        /// 装備アイコンからカーソルアウト
        /// </summary>
        private void OffEquipIconMouseEvent()
        {
            // All six tooltips are hidden, whichever one was shown, so this handler does not need
            // to know which icon was hovered.
            tooltipEquipmentsAll1.gameObject.SetActive(false);
            tooltipEquipmentsAll2.gameObject.SetActive(false);
            tooltipEquipmentsName.gameObject.SetActive(false);
            tooltipEquipmentsBattle.gameObject.SetActive(false);
            tooltipEquipmentsSupport1.gameObject.SetActive(false);
            tooltipEquipmentsSupport2.gameObject.SetActive(false);
        }
    }
}
