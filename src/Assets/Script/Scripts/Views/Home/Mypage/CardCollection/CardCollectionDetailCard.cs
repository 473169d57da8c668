/*
 * Displays a card's character and lets its button cycle through five expression lamps, lighting
 * only the current one and applying the matching expression to the character. ShowTexture loads a
 * card, applies the current expression and picks an effect from the rarity. For enemy ids it also
 * hides the lamps and disables the button. Zoom opens a modal with the current card id and
 * expression.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	[RequireComponent(typeof(Button))]
	public class CardCollectionDetailCard : MonoBehaviour
	{
		[SerializeField] private Sprite lightOnSprite;
		[SerializeField] private Sprite lightOffSprite;

		[SerializeField] private Image expressionLump1;
		[SerializeField] private Image expressionLump2;
		[SerializeField] private Image expressionLump3;
		[SerializeField] private Image expressionLump4;
		[SerializeField] private Image expressionLump5;

		[SerializeField] private UICharacterFull uiCharacter;

		Button button;
		public Button Button { get { return button == null ? (button = GetComponent<Button>()) : button; } }
		private long cardId;
		/// <summary>
		/// Last applied expression name, read by Zoom; it stays "normal" until ChangeExpression
		/// runs.
		/// </summary>
		private string expression = "normal";

		private Image currentLightingLump;

		// Use this for initialization
		void Start()
		{
			currentLightingLump = expressionLump1;
			Button.OnClickAsObservable().Subscribe(_ =>
			{
				expressionLump1.sprite = lightOffSprite;
				expressionLump2.sprite = lightOffSprite;
				expressionLump3.sprite = lightOffSprite;
				expressionLump4.sprite = lightOffSprite;
				expressionLump5.sprite = lightOffSprite;
				// Advances one lamp with wraparound: lamp 3 becomes lamp 4, while lamp 5 or an
				// unmatched value becomes lamp 1.
				currentLightingLump =
					currentLightingLump == expressionLump1 ? expressionLump2 :
					currentLightingLump == expressionLump2 ? expressionLump3 :
					currentLightingLump == expressionLump3 ? expressionLump4 :
					currentLightingLump == expressionLump4 ? expressionLump5 :
					/*default or currentLightingLump == expressionLump5*/ expressionLump1;

				currentLightingLump.sprite = lightOnSprite;

				ChangeExpression();
			});
		}

		public void ShowTexture(long cardId)
		{
			this.cardId = cardId;
			uiCharacter.ShowCharacterForCardCollection(cardId);
			ChangeExpression();

			CardHelper.CardIdInfo cardIdInfo = new CardHelper.CardIdInfo(cardId);
			int rarity = int.Parse(cardIdInfo.Rarity.ToString());
			// Rarity 5 or more plays "rare", 3 or 4 plays "normal", and anything lower stops the
			// effect.
			if (rarity >= 5)
				uiCharacter.PlayEffect("rare");
			else if (rarity >= 3)
				uiCharacter.PlayEffect("normal");
			else
				uiCharacter.StopEffect();

			//エネミーは表情選択を行わせない。フルのみ
			bool isEnemy = 30000000 < this.cardId && this.cardId < 40000000;
			// Both bounds are exclusive, so ids 30000000 and 40000000 themselves keep their lamps
			// and button.
			expressionLump1.gameObject.SetActive(!isEnemy);
			expressionLump2.gameObject.SetActive(!isEnemy);
			expressionLump3.gameObject.SetActive(!isEnemy);
			expressionLump4.gameObject.SetActive(!isEnemy);
			expressionLump5.gameObject.SetActive(!isEnemy);
			Button.interactable = !isEnemy;
		}

		private void ChangeExpression()
		{
			// If ShowTexture runs before Start has set currentLightingLump, the null lamp matches
			// nothing and the expression falls back to "normal".
			expression =
				currentLightingLump == expressionLump1 ? "normal" :
				currentLightingLump == expressionLump2 ? "joy" :
				currentLightingLump == expressionLump3 ? "anger" :
				currentLightingLump == expressionLump4 ? "sorrow" :
				currentLightingLump == expressionLump5 ? "lose" :
				"normal";

			uiCharacter.ChangePatternAsyncForCardCollection(expression);
		}

		public void Zoom()
		{
			CardCollectionDetailZoomView.Context zoomContext = new CardCollectionDetailZoomView.Context();
			zoomContext.cardId = cardId;
			zoomContext.expression = expression;
			SingletonComponent<ViewService>.Instance.AddModalView(zoomContext);
		}
	}
}
