/*
 * Fills a card detail panel: portrait with rarity effect, name, squad, main and leader badges,
 * job, trust, tribe, experience, level and soul. Setup wraps the JSON record in Models.Card and
 * keeps it in Info for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardLoveIconInfo : MonoBehaviour 
    {
        [SerializeField] private UICharacterUp cardImage;
        [SerializeField] private Text cardName;
        [SerializeField] private SquadIcon squadIcon;
        [SerializeField] private Image mainIcon;
        [SerializeField] private Image leaderIcon;
        [SerializeField] private JobIconManager jobIcon;
        [SerializeField] private TrustGuage trustGuage;
        [SerializeField] private TribeSetIcon tribeIcon;
        [SerializeField] private ExpGuage expGuage;
        [SerializeField] private Text level;
        [SerializeField] private Text soul;

        public void Setup(JsonObject card)
        {
            Info = new Models.Card((JsonDictionary)card);
            cardImage.ShowCharacter(Info.cardId);
            var pos = new CardHelper.CardIdInfo(Info.cardId);
            // Rarity from the card id: 5 and above plays "rare", 3 to 4 plays "normal", and lower
            // stops the effect.
            var rarity = int.Parse(pos.Rarity.ToString());
            if (rarity >= 5)
            {
                cardImage.PlayEffect("rare");
            }
            else if (rarity >= 3)
            {
                cardImage.PlayEffect("normal");
            }
            else
            {
                cardImage.StopEffect();
            }
            cardName.text = Info.cardName;
            // The squad is shown 1-based, so deckIndex 0 shows "1".
            squadIcon.ChangeTexture((Info.deckIndex + 1).ToString());
            mainIcon.gameObject.SetActive(Info.mainCard);
            leaderIcon.gameObject.SetActive(Info.leader);
            jobIcon.Setup(Info);
            // Both gauges get progress within the current level: trustExp 30 between 20 and 60
            // shows 10 of 40.
            trustGuage.SetTrustInfo(Info.trustLevel, Info.trustExp - Info.startTrustExp, Info.nextTrustExp - Info.startTrustExp);
            tribeIcon.SetTribeInfo(Info.tribe.ToString(), Info.parentTribe1.ToString(), Info.parentTribe2.ToString(), Info.generation.ToString());
            expGuage.SetExpInfo(Info.exp - Info.startExp, Info.nextExp - Info.startExp);
            level.text = Info.level.ToString();
            soul.text = Info.soul + "/" + Info.maxSoul;
        }

        /// <summary>
        /// Replaced on each Setup call and null before the first one.
        /// </summary>
        public Models.Card Info { get; private set; }
    }
}
