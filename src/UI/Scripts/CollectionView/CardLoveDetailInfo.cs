/*
 * Fills one side of the pair detail screen from a JSON card record wrapped in Models.Card. It
 * shows the portrait with a rarity effect, job icon, name, experience gauge, level, soul and
 * tribe. SetActive toggles the panel and its character image together.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardLoveDetailInfo : MonoBehaviour
    {
        [SerializeField] private UICharacterUp characterImage;
        [SerializeField] private JobIconManager jobIcon;
        [SerializeField] private Text characterName;
        [SerializeField] private ExpGuage expGuage;
        [SerializeField] private Text exp;
        [SerializeField] private Text level;
        [SerializeField] private Text soul;
        [SerializeField] private TribeSetIcon tribeSetIcon;

        public void Setup(JsonObject card)
        {
            var cardInfo = new Models.Card((JsonDictionary)card);
            characterImage.ShowCharacter(cardInfo.cardId);

            var pos = new CardHelper.CardIdInfo(cardInfo.cardId);

            // Rarity comes from parsing the card id. 5 and above gets the "rare" effect and 3 to 4
            // gets "normal"; anything lower stops the effect, so none is left over from a card
            // shown earlier.
            var rarity = int.Parse(pos.Rarity.ToString());
            if (rarity >= 5)
            {
                characterImage.PlayEffect("rare");
            }
            else if (rarity >= 3)
            {
                characterImage.PlayEffect("normal");
            }
            else
            {
                characterImage.StopEffect();
            }

            jobIcon.Setup(cardInfo);
            characterName.text = cardInfo.cardName;
            // The gauge gets progress within the current level: exp 150 with startExp 100 and
            // nextExp 200 shows 50 of 100.
            expGuage.SetExpInfo(cardInfo.exp - cardInfo.startExp, cardInfo.nextExp - cardInfo.startExp);
            exp.text = cardInfo.exp.ToString();
            level.text = cardInfo.level.ToString();
            soul.text = cardInfo.soul + "/" + cardInfo.maxSoul;
            tribeSetIcon.SetTribeInfo(cardInfo.tribe.ToString(), cardInfo.parentTribe1.ToString(), cardInfo.parentTribe2.ToString(), cardInfo.generation.ToString());
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
            // The character image is toggled by its own call as well as the panel object.
            characterImage.gameObject.SetActive(active);
        }
    }
}
