/*
 * Shows one day's reward in the login bonus grid. SetupInfo picks the sprite and "×n" label from
 * the first reward field that is set, starts loading the three attached animations, and shows the
 * stamp overlay only for state 2. The owning view then calls PlayStampAnime when today's reward is
 * claimed and PlayNextGetAnime to highlight the following day. It calls GetGameObject to get the
 * icon and label for fading, and that call also hides the stamp.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// 御先祝資金解放アイコン
	/// </summary>
	public class LoginBonusIcon : MonoBehaviour
	{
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
		/// Stamp overlay: shown at setup for state-2 days, and played by PlayStampAnime when the
		/// day is claimed.
		/// </summary>
		[SerializeField]
		private LoginBonusGetAnime getStampAnime;
		/// <summary>
		/// Particle effect, played both when a stamp lands and when a day is highlighted as next.
		/// </summary>
		[SerializeField]
		private LoginBonusNextGetAnime particleAnime;
		/// <summary>
		/// Highlight for the next day to be claimed; its load callback stops it and hides it until
		/// PlayAnime.
		/// </summary>
		[SerializeField]
		private LoginBonusNextGetAnime nextGetAnime;

		/// <summary>
		/// 数
		/// </summary>
		[SerializeField]
		private Text quantityText = null;
		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// Cleared so that recipe and card rewards, which set no count text, show an empty
			// label.
			quantityText.text = string.Empty;
		}		
		#endregion

		#region Method
		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="bonusInfo">ボーナス情報</param>
		public void SetupInfo(Models.LoginBonus.Bonus bonusInfo)
		{
			// Branch order sets priority: money, then magic, then battleCoin, then recipe, then
			// item quantity, then card. For example, money 0 and magic 50 gives magicSprite and
			// "×50". If no branch matches, the sprite and text keep their previous values.
			if(bonusInfo.money != 0)
			{
				quantityText.text ="×"+ bonusInfo.money.ToString();
				iconImage.sprite = moneySprite;
			}
			else if(bonusInfo.magic != 0)
			{
				quantityText.text = "×" + bonusInfo.magic.ToString();
				iconImage.sprite = magicSprite;
			}
			else if(bonusInfo.battleCoin != 0)
			{
				quantityText.text = "×" + bonusInfo.battleCoin.ToString();
				iconImage.sprite = battleCoinSprite;
			}
			else if(bonusInfo.recipe != null)
			{
				// The recipe icon id is a string; int.Parse throws FormatException if it is not
				// numeric.
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(int.Parse(bonusInfo.recipe.iconId)));
			}
			else if(bonusInfo.quantity != 0)
			{
				quantityText.text = "×" + bonusInfo.quantity.ToString();
				// This branch is chosen by quantity but reads bonusInfo.item, so item must be set
				// whenever quantity is non-zero.
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(bonusInfo.item.iconId)));
			}
			else if(bonusInfo.card != null)
			{
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterIconPath((int)bonusInfo.card.cardId));
			}

			// Loading here lets each player park itself: the stamp stops on its resting frame, and
			// the next-get and particle players stop and hide themselves until played.
			getStampAnime.StartLoad();
			nextGetAnime.StartLoad();
			particleAnime.StartLoad();
			
			// Only state 2 shows the stamp at setup; the view treats state 1 as today's unclaimed
			// day.
			if(bonusInfo.state == 2)
			{
				this.getStampAnime.gameObject.SetActive(true);
			}
			else
			{
				this.getStampAnime.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// ゲームオブジェクトを取得
		/// </summary>
		public System.Collections.Generic.List<GameObject> GetGameObject()
		{
			// The stamp is hidden so it does not stay visible while the caller fades the returned
			// objects, which are only the icon and the label.
			this.getStampAnime.SetActiveFalse();
			System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
			list.Add(iconImage.gameObject);
			list.Add(quantityText.gameObject);
			return list;
		}
		
		/// <summary>
		/// スタンプアニメ再生
		/// </summary>
		public void PlayStampAnime()
		{
			this.getStampAnime.gameObject.SetActive(true);
			getStampAnime.PlayAnime();
			this.particleAnime.gameObject.SetActive(true);
			particleAnime.PlayAnime();
		}

		/// <summary>
		/// 次回獲得アニメ再生
		/// </summary>
		public void PlayNextGetAnime()
		{
			// The stamp is left untouched; both players activate themselves inside PlayAnime.
			nextGetAnime.PlayAnime();
			particleAnime.PlayAnime();
		}
		
		#endregion
	}

}
