/*
 * Shows an equipment level badge only for a level above zero, hiding it for null equipment or a
 * level of zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class EquipmentIcon : MonoBehaviour
	{
		[SerializeField]
		EquipmentLevelIcon levelIcon;

		public void Setup(Quavibex.Models.Equipments info){
			if (info == null) {
				levelIcon.gameObject.SetActive (false);
				return;
			}
			levelIcon.gameObject.SetActive ((0 < info.equipmentLevel));
			if (0 < info.equipmentLevel) {
				levelIcon.ChangeTexture (info.equipmentLevel.ToString ());
			}
		}
	}
}
