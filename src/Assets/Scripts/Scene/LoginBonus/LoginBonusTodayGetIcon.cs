/*
 * Shows the reward claimed today in its own slot and keeps its name and quantity for text.
 * SetupInfo picks the sprite, label and BonusSet in the same priority order as the view's
 * GetBonusSet. StartLoad loads the get animation, and PlayAnime reveals and plays it. GetBonusSet
 * returns null until SetupInfo has run.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Quavibex
{
	/// <summary>
	/// 御先祝資金解放アイコン
	/// </summary>
	public class LoginBonusTodayGetIcon : MonoBehaviour
	{
		/// <summary>
		/// 御先祝資金解放アイコン用ボーナスセット
		/// </summary>
		public class BonusSet
		{
			/// <summary>
			/// 名前
			/// </summary>
			public string name;
			/// <summary>
			/// 個数
			/// </summary>
			public long quantity;
		}



		#region Fields

		/// <summary>
		/// アイコンイメージ
		/// </summary>
		[SerializeField]
		private Image iconImage = null;

		/// <summary>
		/// 界貨SPRITE
		/// </summary>
		[SerializeField]
		private Sprite moneySprite = null;

		/// <summary>
		/// 戦貨SPRITE
		/// </summary>
		[SerializeField]
		private Sprite battleCoinSprite = null;

		/// <summary>
		/// 御統珠SPRITE
		/// </summary>
		[SerializeField]
		private Sprite magicSprite = null;

		/// <summary>
		/// 獲得アニメ
		/// </summary>
		[SerializeField]
		private LoginBonusTodayGetAnime getAnime = null;

		/// <summary>
		/// 数
		/// </summary>
		[SerializeField]
		private Text quantityText = null;

		/// <summary>
		/// Filled by SetupInfo. Quantity stays 0 for recipe and card rewards, so callers leave off
		/// the "×n" suffix.
		/// </summary>
		private BonusSet m_bonusSet;




		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			quantityText.text = string.Empty;
			// The get animation's load callback only stops the movie and does not hide it, so it
			// is hidden here until PlayAnime.
			getAnime.gameObject.SetActive(false);
		}
		#endregion

		#region Method
		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="bonusInfo">ボーナス情報</param>
		public void SetupInfo(Models.LoginBonus.Bonus bonusInfo)
		{
			// A new set is made on each call, so no name carries over from an earlier setup. If no
			// branch matches, name stays null and quantity stays 0.
			m_bonusSet = new BonusSet();
			if(bonusInfo.money != 0)
			{
				quantityText.text = "×" + bonusInfo.money.ToString();
				iconImage.sprite = moneySprite;
				// The three currencies use fixed display names; the other rewards take their names
				// from the reward's own record.
				m_bonusSet.name = "界貨";
				m_bonusSet.quantity = bonusInfo.money;
			}
			else if(bonusInfo.magic != 0)
			{
				quantityText.text = "×" + bonusInfo.magic.ToString();
				iconImage.sprite = magicSprite;
				m_bonusSet.name = "御統珠";
				m_bonusSet.quantity = bonusInfo.magic;
			}
			else if(bonusInfo.battleCoin != 0)
			{
				quantityText.text = "×" + bonusInfo.battleCoin.ToString();
				iconImage.sprite = battleCoinSprite;
				m_bonusSet.name = "戦貨";
				m_bonusSet.quantity = bonusInfo.battleCoin;
			}
			else if(bonusInfo.recipe != null)
			{
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(int.Parse(bonusInfo.recipe.iconId)));
				// Recipe and card rewards have no count, so quantity 0 suppresses the "×n" suffix
				// in the view.
				m_bonusSet.name = bonusInfo.recipe.equipmentName;
				m_bonusSet.quantity = 0;
			}
			else if(bonusInfo.quantity != 0)
			{
				quantityText.text = "×" + bonusInfo.quantity.ToString();
				// As in the icon class, the quantity branch reads bonusInfo.item, so item must be
				// set when quantity is non-zero.
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(bonusInfo.item.iconId)));
				m_bonusSet.name = bonusInfo.item.itemName;
				m_bonusSet.quantity = bonusInfo.quantity;
			}
			else if(bonusInfo.card != null)
			{
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterIconPath((int)bonusInfo.card.cardId));
				m_bonusSet.name = bonusInfo.card.cardName;
				m_bonusSet.quantity = 0;
			}
		}

		/// <summary>
		/// ロード始める
		/// </summary>
		public void StartLoad()
		{
			getAnime.StartLoad();
		}

		/// <summary>
		/// アニメを開始する
		/// </summary>
		public void PlayAnime()
		{
			// It must be reactivated before playing, because Awake hid it.
			getAnime.gameObject.SetActive(true);
			getAnime.PlayAnime();
		}

		/// <summary>
		/// ボーナスセット得る
		/// </summary>
		public BonusSet GetBonusSet()
		{
			// Returns the same instance until the next SetupInfo; the view reads it up to three
			// times per click.
			return m_bonusSet;
		}
		#endregion
	}

}
