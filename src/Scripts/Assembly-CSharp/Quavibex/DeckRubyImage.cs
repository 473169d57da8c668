/*
 * Displays one quest jewel. Setup picks a sprite from the jewel's status, and after that the set
 * flag decides whether the image is tinted white or gray. Only a full jewel starts out as set.
 * AddRuby and RemoveRuby then switch the flag and the tint without touching the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class DeckRubyImage : MonoBehaviour
    {
        [SerializeField] private Image rubyImage;
        [SerializeField] private Sprite nonImage;
        [SerializeField] private Sprite blackImage;
        [SerializeField] private Sprite smallJewelImage;
        [SerializeField] private Sprite jewelImage;

        private bool setRubyFlag;
        private QuestJewel.Jewel jewel;

        private void Awake()
        {
            Initialization();
        }

        protected void Initialization()
        {
            setRubyFlag = false;
        }

        public void Setup(int index, QuestJewel.Jewel jewel)
        {
            this.jewel = jewel;
            // Resets the tint to white, so a slot grayed by RemoveRuby looks normal after Setup
            // runs again. A status that matches no case keeps the previous sprite.
            rubyImage.color = Color.white;

            switch (this.jewel.status)
            {
                case QuestJewel.Constants.JewelTypeNon:
                    rubyImage.sprite = nonImage;
                    break;

                case QuestJewel.Constants.JewelTypeBlack:
                    rubyImage.sprite = blackImage;
                    break;

                case QuestJewel.Constants.JewelTypeSmall:
                    rubyImage.sprite = smallJewelImage;
                    break;

                case QuestJewel.Constants.JewelTypeFull:
                    rubyImage.sprite = jewelImage;
                    // The other cases leave the flag as it is, which is false after Awake.
                    setRubyFlag = true;
                    break;
            }
        }

        public bool GetSetRuby()
        {
            return setRubyFlag;
        }

        public void AddRuby()
        {
            if (!setRubyFlag)
            {
                setRubyFlag = true;
                rubyImage.color = Color.white;
            }
        }

        public void RemoveRuby()
        {
            if (setRubyFlag)
            {
                setRubyFlag = false;
                // Gray marks a jewel that has been taken out of the set state, while the sprite
                // chosen in Setup stays as it was.
                rubyImage.color = Color.gray;
            }
        }
    }
}
