/*
 * Shows one gift-result row that puts a fixed bracketed label before the unlocked voice's
 * description.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftGiveVoice : MonoBehaviour
    {
        [SerializeField] private Text nameText;

        public void Setup(GiftGive.Voice voice)
        {
            nameText.text = "【目録 ボイス解放】" + voice.description;
        }


    }
}
