/*
 * Shows a recipe's description and elemental attributes in a two-page panel. Page 0 is the
 * attribute group and page 1 is the description text; the left and right buttons cycle between
 * them with wrap-around. Setup rebuilds the attribute rows from the recipe's first level entry and
 * always returns to page 0. Attack and defense rows are built from the same attribute prefab and
 * placed under separate content objects.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyPerformanceField : MonoBehaviour
    {
		[SerializeField]
		Text productDescriptionText;

		[SerializeField]
		SmithyAttributeData attributeAttackPrefab;

		[SerializeField]
		GameObject attributeAttackContent;

		[SerializeField]
		GameObject attributeDefenceContent;

		[SerializeField]
		GameObject attribute;

        [SerializeField]
        Button leftButton;

        [SerializeField]
        Button rightButton;

		private List<SmithyAttributeData> atackAttributeList;

		private List<SmithyAttributeData> defenceAttributeList;

		private Recipe recipe;

		private Recipe.Parameter performance;

        private GameObject[] frameList;

        private int currentFrameNum;

        public void Awake()
        {
            // Page order for the arrow buttons; index 0 must be the page that Setup shows, since
            // Setup resets currentFrameNum to 0.
            frameList = new GameObject[]{
                attribute,
                productDescriptionText.gameObject};

            leftButton.OnClickAsObservable().Subscribe(_ => OnClickLeftButton());
            rightButton.OnClickAsObservable().Subscribe(_ => OnClickRightButton());
        }

		public void Setup( Recipe product )
		{
			gameObject.SetActive(true);

			this.recipe = product;

			// Needs levelParameters with at least one entry; index 0 is the level shown here.
			SetParam( this.recipe.levelParameters[0] );

            currentFrameNum = 0;
            attribute.SetActive(true);
            productDescriptionText.gameObject.SetActive(false);
		}

		public void SetHidden()
		{
			gameObject.SetActive(false);
		}

		private void SetParam( Recipe.Parameter performance )
		{
			this.performance = performance;
			productDescriptionText.text = recipe.description;

            atackAttributeList = new List<SmithyAttributeData>();

			// Destroy removes objects at the end of the frame, but the old children are enumerated
			// before any new row is parented, so only the previous recipe's rows go.
			DestroyPerformance();

            Recipe.Attribute attack = null;
            // Only the first attack attribute with a positive value is shown. Values [0, 0, 15, 8]
            // give one row for the 15 entry, and an all-zero or empty list gives no attack row.
            for ( int i = 0; i < this.performance.attributeAttackList.Count; i++)
            {
                if (this.performance.attributeAttackList[i].value <= 0)
                {
                    continue;
                }
                attack = this.performance.attributeAttackList[i];
                break;
            }
            if( attack != null )
            {
                SmithyAttributeData atackAttributePrefab = GameObject.Instantiate(attributeAttackPrefab);
                atackAttributePrefab.transform.SetParent(attributeAttackContent.transform, false);
                atackAttributePrefab.Setup( attack );
                atackAttributeList.Add(atackAttributePrefab);
            }

            defenceAttributeList = new List<SmithyAttributeData>();
            // Every defense attribute gets a row, including entries whose value is zero or
            // negative.
            this.performance.attributeDefenseList.ForEach (i =>
                {
                    SmithyAttributeData defenceAttributePrefab = GameObject.Instantiate(attributeAttackPrefab);
                    defenceAttributePrefab.transform.SetParent(attributeDefenceContent.transform, false);
                    defenceAttributePrefab.Setup( i );
                    defenceAttributeList.Add(defenceAttributePrefab);
                }
            );
		}

        private void DestroyPerformance()
        {
            foreach (Transform transform in attributeAttackContent.transform)
            {
                Destroy(transform.gameObject);
            }
            foreach (Transform transform in attributeDefenceContent.transform)
            {
                Destroy(transform.gameObject);
            }
        }

        private void OnClickLeftButton()
        {
            for (int i = 0; i < frameList.Length; i++)
            {
                frameList[i].SetActive(false);
            }

            // Stepping left from page 0 wraps to the last page: 0 becomes -1, which is reset to 1
            // with two pages.
            --currentFrameNum;
            if (currentFrameNum < 0)
            {
                currentFrameNum = frameList.Length - 1;
            }
            frameList[currentFrameNum].SetActive(true); 
        }

        private void OnClickRightButton()
        {
            for (int i = 0; i < frameList.Length; i++)
            {
                frameList[i].SetActive(false);
            }

            // Stepping right past the last page wraps back to page 0.
            ++currentFrameNum;
            if (currentFrameNum >= frameList.Length)
            {
                currentFrameNum = 0;
            }
            frameList[currentFrameNum].SetActive(true); 
        }
    }
}
