/*
 * Displays one bonus slot in the special login-bonus grid. SetupInfo picks the icon and quantity
 * from the first reward field that is set. ShowDoneIcon marks a slot as already received.
 * PlayStampAnime and PlayEffectAnime run the slot's LWF animations, which Awake loads up front and
 * hides again after their first render.
 */
using System.Collections.Generic;
using static Quavibex.Models.LoginBonus;
using UnityEngine;
using UnityEngine.UI;
using LWF;

namespace Quavibex
{
	public class LoginBonusSpecialGetIcon : MonoBehaviour
	{
		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private GameObject iconDone;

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

		[SerializeField]
		private UILWFPlayer stampAnime;

		[SerializeField]
		private GameObject blackImage;

		/// <summary>
		/// Starts with empty quantity text and no overlays. Each animation player is loaded with a
		/// callback that hides it after its first render.
		/// </summary>
		private void Awake()
		{
			quantityText.text = string.Empty;
			iconDone.SetActive(false);
			blackImage.SetActive(false);
			effect1.Load(OnLoadEffect1Lwf);
			effect2.Load(OnLoadEffect2Lwf);
			stampAnime.Load(OnLoadMoveStampLwf);
		}

		/// <summary>
		/// Checks the fields in a fixed order (money, magic, battleCoin, recipe, quantity1 with
		/// item1, card), and the first one that is set wins. For example, money 0 with magic 50
		/// shows "×50" and the magic sprite. Recipe and card show no quantity text. If no field
		/// matches, the icon keeps its earlier sprite and text.
		/// </summary>
		public void SetupInfo(SpecialBonus bonusInfo)
		{
			if (bonusInfo.money != 0L)
			{
				quantityText.text = "×" + bonusInfo.money;
				iconImage.sprite = moneySprite;
			}
			else if (bonusInfo.magic != 0L)
			{
				quantityText.text = "×" + bonusInfo.magic;
				iconImage.sprite = magicSprite;
			}
			else if (bonusInfo.battleCoin != 0L)
			{
				quantityText.text = "×" + bonusInfo.battleCoin;
				iconImage.sprite = battleCoinSprite;
			}
			else if (bonusInfo.recipe != null)
			{
				// iconId must be a numeric string, because it goes through int.Parse.
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(int.Parse(bonusInfo.recipe.iconId)), BundleCacheLevel.MIN);
			}
			else if (bonusInfo.quantity1 != 0L)
			{
				quantityText.text = "×" + bonusInfo.quantity1;
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(bonusInfo.item1.iconId)), BundleCacheLevel.MIN);
			}
			else if (bonusInfo.card != null)
			{
				iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterIconPath((int)bonusInfo.card.cardId), BundleCacheLevel.MIN);
			}
		}

		/// <summary>
		/// Darkens the slot and shows the done mark. PlayStampAnime darkens the slot in the same
		/// way.
		/// </summary>
		public void ShowDoneIcon()
		{
			blackImage.SetActive(true);
			iconDone.SetActive(true);
		}

		public List<GameObject> GetGameObject()
		{
			List<GameObject> list = new List<GameObject>();
			return list;
		}

		/// <summary>
		/// Reactivates both effect players that were hidden after their first render, then plays
		/// them.
		/// </summary>
		public void PlayEffectAnime()
		{
			effect1.gameObject.SetActive(true);
			effect1.Play();
			effect2.gameObject.SetActive(true);
			effect2.Play();
		}

		public void PlayStampAnime()
		{
			blackImage.SetActive(true);
			stampAnime.gameObject.SetActive(true);
			stampAnime.Play();
		}

		/// <summary>
		/// The handler removes itself on the first render, then stops and hides the player, so it
		/// stays idle until it is played again.
		/// </summary>
		private void OnLoadEffect1Lwf(Movie movieObj)
		{
			effect1.CurrentMovie.lwf._root.AddEventHandler("render", delegate(Movie movie)
			{
				movie.lwf._root.ClearEventHandler("render");
				effect1.Stop();
				effect1.gameObject.SetActive(false);
			});
		}

		private void OnLoadEffect2Lwf(Movie movieObj)
		{
			effect2.CurrentMovie.lwf._root.AddEventHandler("render", delegate(Movie movie)
			{
				movie.lwf._root.ClearEventHandler("render");
				effect2.Stop();
				effect2.gameObject.SetActive(false);
			});
		}

		private void OnLoadMoveStampLwf(Movie movieObj)
		{
			stampAnime.CurrentMovie.lwf._root.AddEventHandler("render", delegate(Movie movie)
			{
				movie.lwf._root.ClearEventHandler("render");
				stampAnime.Stop();
				stampAnime.gameObject.SetActive(false);
			});
		}
	}
}
