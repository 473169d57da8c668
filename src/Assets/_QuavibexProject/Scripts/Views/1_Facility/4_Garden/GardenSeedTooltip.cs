/*
 * Tooltip panel for one seed: Setup loads the seed's icon from its numeric iconId and shows its
 * name, quantity and description, while GardenSeedListField positions it and shows or hides it on
 * hover.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class GardenSeedTooltip : MonoBehaviour {

		#region インスペクタ設定項目

		[SerializeField] private Image seedTooltipImage;
		[SerializeField] private Text seedTooltipNameText;
		[SerializeField] private Text seedTooltipCountText;
		[SerializeField] private Text seedTooltipDescriptionText;
		#endregion

		#region private
		private Quavibex.Models.FacilityGarden.Seed m_seed;
		#endregion

		#region public関数

		/// <summary>
		/// 初期化を行います
		/// </summary>
		/// <param name="seed">ツールチップに表示する種の情報</param>
		public void Setup(Quavibex.Models.FacilityGarden.Seed seed)
		{
			m_seed = seed;

			// long.Parse throws on a non-numeric iconId, and the texts below are then not updated.
			seedTooltipImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(m_seed.iconId)));
			seedTooltipNameText.text = m_seed.itemName;
			seedTooltipCountText.text = string.Format("{0}", m_seed.quantity.ToString());
			seedTooltipDescriptionText.text = m_seed.description;
		}
		#endregion
		
	}
}
