/*
 * Sets up one card's detail panel by passing the card to two child views: the ability view first,
 * then the attribute view that sums and shows attack and element defence values. Both child
 * references come from serialized fields.
 */
using UnityEngine;

namespace Quavibex
{
    public class AllUnitInfoDetailPanel : MonoBehaviour
    {
        /// <summary> カードのステータス部に関するビュー要素 </summary>
        [SerializeField]
        private AllUnitInfoDetailAbilityView charAbility = null;

        /// <summary> カードの属性値部に関するビュー要素 </summary>
        [SerializeField]
        private AllUnitInfoDetailAttributeView charAttribute = null;

        /// <summary>
        /// 当パネルを初期設定する.
        /// </summary>
        /// <param name="card">カード情報.</param>
        public void Setup(Models.Card card)
        {
            charAbility.Setup(card);
            charAttribute.Setup(card);
        }
    }
}
