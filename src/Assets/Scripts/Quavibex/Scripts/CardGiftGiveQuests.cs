/*
 * Shows one gift-result row that puts a fixed bracketed label before the unlocked quest's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftGiveQuests : MonoBehaviour
    {
        [SerializeField] private Text nameText;

        public void Setup(GiftGive.CardQuest quest)
        {
            nameText.text = "【英傑伝承解放】" + quest.questName;
        }


    }
}
