/*
 * Places one icon per rune of a card into numbered slot children and drives a shared tooltip.
 * Setup instantiates the icon prefab for each rune, parents it under the child named RuneIconBase
 * plus a one-based index, and hooks hover callbacks that show the tooltip above the icon and hide
 * it on exit. The select methods switch highlight frames by rune id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
    public class AllUnitRuneCardRune : MonoBehaviour
    {
        [SerializeField]
        private GameObject iconPrefab;
        [SerializeField]
        private AllUnitRuneTooltip tooltipRune;

        /// <summary>
        /// Icons in creation order; the list is created in Awake, so Setup must run after Awake.
        /// </summary>
        private List<AllUnitRuneIcon> iconList;

        void Awake()
        {
            iconList = new List<AllUnitRuneIcon>();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="runeList"></param>
        public void Setup(List<Models.Rune> runeList)
        {
            // Zero-based position in runeList; the slot name adds one, so the third rune goes
            // under RuneIconBase3, and a slot child must exist for every rune.
            int num = 0;
            if (runeList != null)
            {
                foreach (Models.Rune rune in runeList)
                {
                    GameObject instance = UnityEngine.Object.Instantiate<GameObject>(iconPrefab);

                    //追加
                    GameObject base_object = base.gameObject.transform.FindChild("RuneIconBase" + (num + 1).ToString()).gameObject;
                    // SetParent keeps world values, so scale and local position are reset
                    // afterwards to put the icon at the slot's origin at unit scale.
                    instance.transform.SetParent(base_object.transform);
                    instance.transform.localScale = Vector3.one;
                    instance.transform.localPosition = Vector3.zero;
                    AllUnitRuneIcon icon = instance.GetComponent<AllUnitRuneIcon>();
                    icon.Setup(rune);
                    icon.SetEventMouseOver(OnRuneMouseEvent);
                    icon.SetEventMouseOut(OffRuneMouseEvent);
                    iconList.Add(icon);

                    num++;
                }
            }
        }
        /// <summary>
        /// 指定ルーンのアイコンをアクティブにする
        /// </summary>
        /// <param name="runeIdList"></param>
        public void SetActiveSelectIcon(long[] runeIdList)
        {
            // Only turns frames on: every icon whose string runeId equals any id in the array is
            // framed, and the rest keep their state, so callers clear with NoActiveSelectIcon
            // first.
            foreach (long id in runeIdList)
            {
                foreach (AllUnitRuneIcon icon in iconList)
                {
                    if (icon.GetRuneInfo().runeId == id.ToString())
                    {
                        icon.SetActiveFrame(true);
                    }
                }
            }
        }
        /// <summary>
        /// 選択アイコンを非アクティブにする
        /// </summary>
        public void NoActiveSelectIcon()
        {
            foreach (AllUnitRuneIcon icon in iconList)
            {
                icon.SetActiveFrame(false);
            }
        }

        private void OnRuneMouseEvent(AllUnitRuneIcon icon)
        {
            //ツールチップの情報を設置してから位置を動かす
            tooltipRune.gameObject.SetActive(true);
            tooltipRune.Setup(icon.GetRuneInfo());

            tooltipRune.gameObject.transform.localPosition = Vector3.zero;
            Vector3 box_pos = icon.gameObject.transform.position;
            tooltipRune.gameObject.transform.position = new Vector3(box_pos.x, box_pos.y + 50.0f, box_pos.z);
        }

        private void OffRuneMouseEvent()
        {
            tooltipRune.gameObject.SetActive(false);
        }
    }
}
