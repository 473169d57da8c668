/*
 * Shows today's special login bonus in a large icon and keeps its name and quantity in a BonusSet,
 * which GetBonusSet returns. The reward is chosen in the same field order as the grid icons. Awake
 * loads two LWF effects: the first switches to additive blending on its first render, and the
 * second only removes its own handler.
 */
using static Quavibex.Models.LoginBonus;
using UnityEngine;
using UnityEngine.UI;
using LWF;

namespace Quavibex
{
	public class LoginBonusSpecialTodayGetIcon : MonoBehaviour
	{
		/// <summary>
		/// Name and amount of today's reward, as filled in by SetupInfo.
		/// </summary>
		public class BonusSet
		{
			public string name;

			public long quantity;
		}

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private Sprite moneySprite;

		[SerializeField]
		private Sprite battleCoinSprite;

		[SerializeField]
		private Sprite magicSprite;

		[SerializeField]
		private Text quantityText;

		[SerializeField]
		private UILWFPlayer effect1;

		[SerializeField]
		private UILWFPlayer effect2;

		private BonusSet m_bonusSet;

		private void Awake()
		{
			quantityText.text = string.Empty;
			effect1.Load(OnLoadEffect1);
			effect2.Load(OnLoadEffect2);
		}

		/// <summary>
		/// A new BonusSet is created on each call. Currencies get fixed name labels, while a
		/// recipe, item or card takes its name from the model. Recipe and card store quantity 0 and
		/// show no quantity text. If no field is set, the set keeps a null name and quantity 0.
		/// </summary>
		public void SetupInfo(SpecialBonus bonusInfo)
		{
			m_bonusSet = new BonusSet();
			if (bonusInfo.money != 0L)
			{
				quantityText.text = "×" + bonusInfo.money;
				iconImage.sprite = moneySprite;
				m_bonusSet.name = "界貨";
				m_bonusSet.quantity = bonusInfo.money;
			}
			else if (bonusInfo.magic != 0L)
			{
				quantityText.text = "×" + bonusInfo.magic;
				iconImage.sprite = magicSprite;
				m_bonusSet.name = "御統珠";
				m_bonusSet.quantity = bonusInfo.magic;
			}
			else if (bonusInfo.battleCoin != 0L)
			{
				quantityText.text = "×" + bonusInfo.battleCoin;
				iconImage.sprite = battleCoinSprite;
				m_bonusSet.name = "戦貨";
				m_bonusSet.quantity = bonusInfo.battleCoin;
			}
			else if (bonusInfo.recipe != null)
			{
				// iconId must parse as an int.
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(int.Parse(bonusInfo.recipe.iconId)), BundleCacheLevel.MIN);
				m_bonusSet.name = bonusInfo.recipe.equipmentName;
				m_bonusSet.quantity = 0L;
			}
			else if (bonusInfo.quantity1 != 0L)
			{
				quantityText.text = "×" + bonusInfo.quantity1;
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(bonusInfo.item1.iconId)), BundleCacheLevel.MIN);
				m_bonusSet.name = bonusInfo.item1.itemName;
				m_bonusSet.quantity = bonusInfo.quantity1;
			}
			else if (bonusInfo.card != null)
			{
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterIconPath((int)bonusInfo.card.cardId), BundleCacheLevel.MIN);
				m_bonusSet.name = bonusInfo.card.cardName;
				m_bonusSet.quantity = 0L;
			}
		}

		public void StartLoad()
		{
		}

		public void PlayAnime()
		{
		}

		/// <summary>
		/// Returns null until SetupInfo has been called.
		/// </summary>
		public BonusSet GetBonusSet()
		{
			return m_bonusSet;
		}

		/// <summary>
		/// On the first render, the handler removes itself and sets the effect's blend mode to
		/// "add".
		/// </summary>
		private void OnLoadEffect1(Movie movieObj)
		{
			effect1.CurrentMovie.lwf._root.AddEventHandler("render", delegate(Movie movie)
			{
				movie.lwf._root.ClearEventHandler("render");
				effect1.OnSetBlendMode("add");
			});
		}

		private void OnLoadEffect2(Movie movieObj)
		{
			effect2.CurrentMovie.lwf._root.AddEventHandler("render", delegate(Movie movie)
			{
				movie.lwf._root.ClearEventHandler("render");
			});
		}
	}
}
