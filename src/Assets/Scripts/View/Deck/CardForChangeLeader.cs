/*
 * Fills one card tile on the leader-change tab from a Card model: the icon sprite loaded by card
 * id, the job and generation icons, the level, soul as current over max, raw exp and a gauge of
 * progress within the current level. SetLeaderIcon is also called on its own after a leader
 * change, so the leader badge and the selected frame can be toggled without rebuilding the tile.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CardForChangeLeader : MonoBehaviour
    {
        [SerializeField]
        private Image characterIcon;
        [SerializeField]
        private JobIconManager jobIcon;
        [SerializeField]
        private Image leaderIcon;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text soulText;
        [SerializeField]
        private Text experienceText;
        [SerializeField]
        private ExpGuage expGuage;
        [SerializeField]
        private GenerationIcon generationIcon;
        [SerializeField]
        private Image selectedIcon;

        public void Setup(Quavibex.Models.Card card)
        {
            this.characterIcon.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(card.cardId));
            this.jobIcon.Setup(card);
            this.SetLeaderIcon(card.leader);
            this.levelText.text = "Lv." + card.level.ToString();
            this.soulText.text = "魂 " + card.soul.ToString() + "/" + card.maxSoul.ToString();
            this.experienceText.text = card.exp.ToString();
            // The gauge is fed progress relative to the start of the current level: with startExp
            // 100, nextExp 250 and exp 160 it gets 60 of 150.
            this.expGuage.SetExpInfo(card.exp - card.startExp, card.nextExp - card.startExp);
            this.generationIcon.ChangeTexture(card.generation.ToString());
        }

        public void SetLeaderIcon(bool isLeader)
        {
            // The leader badge and the selected frame always switch together, driven by the one
            // flag.
            this.leaderIcon.gameObject.SetActive(isLeader);
            this.selectedIcon.gameObject.SetActive(isLeader);
        }
    }
}
