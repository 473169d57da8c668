/*
 * A Unity panel that shows a card's name and level above two equipment detail panels, one for the
 * equipment before the change and one for after. The caller fills the card info, then each side
 * with either Setup on an equipment or SetNotEquipment.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using LWF;

namespace Quavibex
{
	public class AllUnitEquipmentsDetailListPanel : MonoBehaviour
	{
		#region Componets
		// カード名
		[SerializeField] Text nameText = null;
		// カードレベル
		[SerializeField] Text levelText = null;

		// 装着前
		[SerializeField] AllUnitEquipmentsDetailPanel beforePanel = null;
		// 装着後
		[SerializeField] AllUnitEquipmentsDetailPanel afterPanel = null;
		[SerializeField] UILWFPlayer arrowLwf = null;
		#endregion

		#region Framework

		void Awake()
		{
			// Loads the arrow animation between the two panels once, when the panel wakes.
			arrowLwf.Load(null);
		}

		#endregion

		/// <summary>
		/// カード情報セットアップ
		/// </summary>
		public void SetupCardInfo(Card cardInfo)
		{
			nameText.text = cardInfo.cardName;
			levelText.text = cardInfo.level.ToString();
		}

		/// <summary>
		/// 装着前情報
		/// </summary>
		public void SetupBeforeInfo(Equipments equipmentsInfo)
		{
			beforePanel.Setup(equipmentsInfo);

		}

		/// <summary>
		/// 装着後情報
		/// </summary>
		public void SetupAfterInfo(Equipments equipmentsInfo)
		{
			afterPanel.Setup(equipmentsInfo);
		}

		public void NoSetBefore()
		{
			beforePanel.SetNotEquipment();
		}

		public void NoSetAfter()
		{
			afterPanel.SetNotEquipment();
		}

	}
}
