/*
 * Shows a card's stats before and after a class up. SetUp takes the simulated card, which holds
 * the values after the class up, and the diff, which holds the gain for each stat. Each before
 * value is derived as simulated minus diff. The seven before texts are filled directly, and the
 * before and after values are then handed to AllUnitComponet helpers, which fill the after texts
 * and the change texts. Each of maxHp, str, inte, vit, agi, pie and luk goes through the same
 * three steps.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ClassUpCharAbility : MonoBehaviour
    {
        [SerializeField]
        private Text beforeHpText;
        [SerializeField]
        private Text beforeStrText;
        [SerializeField]
        private Text beforeInteText;
        [SerializeField]
        private Text beforVitText;
        [SerializeField]
        private Text beforeAgiText;
        [SerializeField]
        private Text beforePieText;
        [SerializeField]
        private Text beforeLukText;
        [SerializeField]
        private Text afterHpText;
        [SerializeField]
        private Text afterStrText;
        [SerializeField]
        private Text afterInteText;
        [SerializeField]
        private Text afterVitText;
        [SerializeField]
        private Text afterAgiText;
        [SerializeField]
        private Text afterPieText;
        [SerializeField]
        private Text afterLukText;
        [SerializeField]
        private Text changeHpText;
        [SerializeField]
        private Text changeStrText;
        [SerializeField]
        private Text changeInteText;
        [SerializeField]
        private Text changeVitText;
        [SerializeField]
        private Text changeAgiText;
        [SerializeField]
        private Text changePieText;
        [SerializeField]
        private Text changeLukText;

        /// <summary>
        /// Before value = simulated value - diff. For example, a simulated maxHp of 120 with a diff
        /// of 20 shows 100.
        /// </summary>
        private void SetCardInfo(Models.ClassUp.Diff diffInfo, Models.Card simulateCard)
        {
            this.beforeHpText.text = (simulateCard.maxHp - diffInfo.maxHp).ToString();
            this.beforeStrText.text = (simulateCard.str - diffInfo.str).ToString();
            this.beforeInteText.text = (simulateCard.inte - diffInfo.inte).ToString();
            this.beforVitText.text = (simulateCard.vit - diffInfo.vit).ToString();
            this.beforeAgiText.text = (simulateCard.agi - diffInfo.agi).ToString();
            this.beforePieText.text = (simulateCard.pie - diffInfo.pie).ToString();
            this.beforeLukText.text = (simulateCard.luk - diffInfo.luk).ToString();
        }

        /// <summary>
        /// Each helper gets the before value and the simulated value, so the change text is built
        /// from the same pair as the after text.
        /// </summary>
        private void SetChangeParameter(Models.ClassUp.Diff diffInfo, Models.Card simulateCard)
        {
            AllUnitComponet.SetChangeParamBaseText(this.changeHpText, simulateCard.maxHp - diffInfo.maxHp, simulateCard.maxHp);
            AllUnitComponet.SetChangeParamBaseText(this.changeStrText, simulateCard.str - diffInfo.str, simulateCard.str);
            AllUnitComponet.SetChangeParamBaseText(this.changeInteText, simulateCard.inte - diffInfo.inte, simulateCard.inte);
            AllUnitComponet.SetChangeParamBaseText(this.changeVitText, simulateCard.vit - diffInfo.vit, simulateCard.vit);
            AllUnitComponet.SetChangeParamBaseText(this.changeAgiText, simulateCard.agi - diffInfo.agi, simulateCard.agi);
            AllUnitComponet.SetChangeParamBaseText(this.changePieText, simulateCard.pie - diffInfo.pie, simulateCard.pie);
            AllUnitComponet.SetChangeParamBaseText(this.changeLukText, simulateCard.luk - diffInfo.luk, simulateCard.luk);
        }

        /// <summary>
        /// Fills the before, after and change columns from the same diff and simulated card;
        /// nothing is stored between calls.
        /// </summary>
        public void SetUp(Models.ClassUp.Diff diffInfo, Models.Card simulateCard)
        {
            this.SetCardInfo(diffInfo, simulateCard);
            this.SetSimulateCard(diffInfo, simulateCard);
            this.SetChangeParameter(diffInfo, simulateCard);
        }

        /// <summary>
        /// The after texts are written by the helper, which is given both the before value and the
        /// simulated value rather than the simulated value alone.
        /// </summary>
        private void SetSimulateCard(Models.ClassUp.Diff diffInfo, Models.Card simulateCard)
        {
            AllUnitComponet.SetParamText(this.afterHpText, simulateCard.maxHp - diffInfo.maxHp, simulateCard.maxHp);
            AllUnitComponet.SetParamText(this.afterStrText, simulateCard.str - diffInfo.str, simulateCard.str);
            AllUnitComponet.SetParamText(this.afterInteText, simulateCard.inte - diffInfo.inte, simulateCard.inte);
            AllUnitComponet.SetParamText(this.afterVitText, simulateCard.vit - diffInfo.vit, simulateCard.vit);
            AllUnitComponet.SetParamText(this.afterAgiText, simulateCard.agi - diffInfo.agi, simulateCard.agi);
            AllUnitComponet.SetParamText(this.afterPieText, simulateCard.pie - diffInfo.pie, simulateCard.pie);
            AllUnitComponet.SetParamText(this.afterLukText, simulateCard.luk - diffInfo.luk, simulateCard.luk);
        }
    }
}
