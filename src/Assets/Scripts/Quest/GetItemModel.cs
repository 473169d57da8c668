/*
 * Draws one entry of a quest's drop list: the item name, a treasure frame chosen by rarity, an
 * item or recipe sprite, and a completed marker for black-rarity recipes that the player already
 * has.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;


namespace Quavibex
{
	public class GetItemModel : MonoBehaviour {
		[SerializeField] private Text treasureNameText;
		[SerializeField] private Image itemImage;
		[SerializeField] private GameObject treasureImagePosition;
        [SerializeField] private RecipeIcon recipeImagePrefab;
		[SerializeField] private TreasureIcon treasureImagePrefab;
		[SerializeField] private Image compImage;
		[SerializeField] private Sprite rareSprite;
		[SerializeField] private Sprite normalSprite;

		[SerializeField]private GameObject baseImage;
		[SerializeField]private GameObject itemOnFrame;

		//ドロップ情報
		private QuestStage.Drop drop;

		/// <summary>
		/// Indexed by drop.rarity; index 0 holds an empty name, and rarities past the end get no
		/// frame texture change.
		/// </summary>
		private string[] TreasureImageName = {
				string.Empty,
			"blonze", 
			"silver",
			"gold",
			"black"
		};

		/// <summary>
		/// setup hides the base image at its start, so a caller that wants it must call
		/// SetBaseImage afterwards; index is not used here.
		/// </summary>
		public void setup(QuestStage.Drop drop, int index){
			baseImage.SetActive(false);
			this.drop  = drop;
			treasureNameText.text = this.drop.itemName;
			
			// The completed marker is only changed for black-rarity recipes, shown when acquired
			// is 1; for other drops it keeps the prefab's state.
			if (drop.treasureType == (int)QuestStage.Constants.TypeTreasureRecipe && drop.rarity == (int)QuestStage.Constants.TypeRearityBlack)
			{
				if(drop.acquired == 1){
					compImage.gameObject.SetActive(true);
				}else{
					compImage.gameObject.SetActive(false);
				}
			}
			TreasureIcon ti = Instantiate (treasureImagePrefab);
			ti.transform.SetParent (treasureImagePosition.transform,false);
			if (drop.rarity < TreasureImageName.Length) {
				// Example: rarity 2 selects "silver" for the treasure icon.
				ti.ChangeTexture (TreasureImageName [drop.rarity]);
			}
			switch (drop.treasureType) {
			case (int)QuestStage.Constants.TypeTreasureItem:
					// iconId arrives as a string and is parsed to a long to build the icon's asset
					// bundle path.
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
						ImageHelper.GetItemIconPath(long.Parse(drop.iconId)), BundleCacheLevel.MIN);
				break;
			case (int)QuestStage.Constants.TypeTreasureRecipe:
				// Recipes show rareSprite from gold rarity upward and normalSprite below it.
				if(drop.rarity >= (int)QuestStage.Constants.TypeRearityGold){
					itemImage.sprite = rareSprite;
				}else{
					itemImage.sprite = normalSprite;
				}
				break;
			}
		}

		public void SetBaseImage(bool isBaseImage){
			
			this.baseImage.SetActive(isBaseImage);
		}

		public void ItemOnFrameDisp(bool disp){
			
		}
	}
}
