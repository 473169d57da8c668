/*
 * Fills the detail panel for the recipe picked in the smithy: product name, icon and base stats.
 * It passes the recipe to the performance and resource sub-fields and enables the confirm button
 * from the resource field's material check. Pressing confirm raises onClickConfirmEvent with the
 * current recipe, and with no listener the click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Quavibex.Models;


namespace Quavibex
{
    public class SmithyOperationField : MonoBehaviour
    {
        [SerializeField]
        Button confirmButton;

        [SerializeField]
        Image productImage;

        [SerializeField]
        Text productNameText;

        [SerializeField]
        Text hpText;

        [SerializeField]
        Text attackText;

        [SerializeField]
        Text defenceText;

        [SerializeField]
        Text evasionText;

        [SerializeField]
        Text mAttackText;

        [SerializeField]
        Text mDefenseText;

        [SerializeField]
        Text criticalText;

		[SerializeField]
		SmithyPerformanceField performanceField;

		[SerializeField]
		SmithyResourceField resourceField;

		private AttributeIcon attributeIcon;

		private Recipe recipe;

        public event Action onClickBuyEvent;
		public event Action<Recipe> onClickConfirmEvent;

		void Awake()
		{

			// Subscribed once in Awake, so the handler always sends whatever recipe the latest
			// Setup stored.
			confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
		}

        public void Setup(Recipe recipe)
        {
            gameObject.SetActive(true);

			this.recipe = recipe;
            // A null recipe only disables confirm; the texts, icon and sub-fields keep what the
            // previous recipe set.
            if (this.recipe == null)
            {
                confirmButton.interactable = false;
                return;
            }

			productImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(this.recipe.iconId)), BundleCacheLevel.MIN);

            SetField();
        }

		public void SetHidden()
		{
			gameObject.SetActive(false);
		}

		protected void SetField()
		{
            productNameText.text = recipe.equipmentName;

			// The stat texts use the first level entry. When levelParameters is null, the stats of
			// the previous recipe stay on screen.
			var performance = recipe.levelParameters != null ? recipe.levelParameters[0] : null;
			if (performance != null)
			{
				hpText.text = performance.hp.ToString();
				attackText.text = performance.attack.ToString();
				mAttackText.text = performance.mattack.ToString();
				defenceText.text = performance.defense.ToString();
				mDefenseText.text = performance.mdefense.ToString();
				criticalText.text = performance.critical.ToString();
				evasionText.text = performance.evasion.ToString();
			}

			performanceField.Setup( recipe );

			// Must run before CheckItem, which reads the material rows this call builds.
			resourceField.Setup( recipe );

			// Only the material rows decide the button; the four resource amounts behind
			// resourceField.CheckResource are not consulted here.
			if( resourceField.CheckItem() )
			{
				confirmButton.interactable = true;
			}
			else
			{
				confirmButton.interactable = false;
			}
		}

        private void OnConfirmClick()
        {
            if (onClickConfirmEvent == null)
            {
                return;
            }

            onClickConfirmEvent(this.recipe);
        }
    }
}
