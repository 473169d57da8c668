/*
 * Displays a card's stats after a class-up, taken from simulateCard in the ClassUp data, next to
 * the change for each stat. The value before the class-up is not stored. It is rebuilt as the
 * simulated value minus diff and passed, with the after value, to
 * AllUnitComponet.SetChangeParamBaseText for display.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex{
	public class ClassUpResultCharAbility : MonoBehaviour{
		[SerializeField]
		private Text hpText;
		[SerializeField]
		private Text strText;
		[SerializeField]
		private Text inteText;
		[SerializeField]
		private Text vitText;
		[SerializeField]
		private Text agiText;
		[SerializeField]
		private Text pieText;
		[SerializeField]
		private Text lukText;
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

		private ClassUp m_classUpInfo;

		/// <summary>
		/// SetUp must be called before anything is shown. Both display steps read the stored
		/// classUpInfo.
		/// </summary>
		public void SetUp(ClassUp classUpInfo){
			m_classUpInfo = classUpInfo;

			SetParameter();

			SetChangeParameter();
		}

		//クラスアップ後のステータスを表示する
		private void SetParameter(){
			// hp shows maxHp. Each stat is shown with ToString.
			hpText.text = m_classUpInfo.simulateCard.maxHp.ToString();
			strText.text = m_classUpInfo.simulateCard.str.ToString();
			inteText.text = m_classUpInfo.simulateCard.inte.ToString();
			vitText.text = m_classUpInfo.simulateCard.vit.ToString();
			agiText.text = m_classUpInfo.simulateCard.agi.ToString();
			pieText.text = m_classUpInfo.simulateCard.pie.ToString();
			lukText.text = m_classUpInfo.simulateCard.luk.ToString();
		}

		private void SetChangeParameter(){
			// Example: simulated maxHp 1200 with diff 200 passes a before value of 1000 and an
			// after value of 1200. The same subtraction is applied to each stat below.
			AllUnitComponet.SetChangeParamBaseText(changeHpText, m_classUpInfo.simulateCard.maxHp - m_classUpInfo.diff.maxHp, m_classUpInfo.simulateCard.maxHp);
			AllUnitComponet.SetChangeParamBaseText(changeStrText, m_classUpInfo.simulateCard.str - m_classUpInfo.diff.str, m_classUpInfo.simulateCard.str);
			AllUnitComponet.SetChangeParamBaseText(changeInteText, m_classUpInfo.simulateCard.inte - m_classUpInfo.diff.inte, m_classUpInfo.simulateCard.inte);
			AllUnitComponet.SetChangeParamBaseText(changeVitText, m_classUpInfo.simulateCard.vit - m_classUpInfo.diff.vit, m_classUpInfo.simulateCard.vit);
			AllUnitComponet.SetChangeParamBaseText(changeAgiText, m_classUpInfo.simulateCard.agi - m_classUpInfo.diff.agi, m_classUpInfo.simulateCard.agi);
			AllUnitComponet.SetChangeParamBaseText(changePieText, m_classUpInfo.simulateCard.pie - m_classUpInfo.diff.pie, m_classUpInfo.simulateCard.pie);
			AllUnitComponet.SetChangeParamBaseText(changeLukText, m_classUpInfo.simulateCard.luk - m_classUpInfo.diff.luk, m_classUpInfo.simulateCard.luk);
		}
	}
}
