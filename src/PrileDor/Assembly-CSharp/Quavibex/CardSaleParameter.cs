/*
 * Builds the card detail panel used by the sale effect. Setup fills the main card frame and
 * creates one rune icon per rune, placing the first under runeIconBase1 and the rest under
 * runeIconBase2. GetAllImage and GetAllText gather the graphics that CardSaleEffect fades, so they
 * must run after Setup to include the rune icons.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CardSaleParameter : MonoBehaviour
    {
        [SerializeField]
        private GameObject runeIconBase1;
        [SerializeField]
        private GameObject runeIconBase2;
        [SerializeField]
        private CardSaleRuneIcon runeIconPrefab;
        [SerializeField]
        private CardSaleCardMainFrame mainCardFrame;
        private Card m_cardInfo;

        public List<Image> GetAllImage()
        {
            List<Image> source = new List<Image>();
            source.AddRange(this.mainCardFrame.GetAllImage());
            // A rune base may have no Image of its own; a missing one is skipped.
            Image component = this.runeIconBase1.GetComponent<Image>();
            if (component != null)
            {
                source.Add(component);
            }
            Image item = this.runeIconBase2.GetComponent<Image>();
            if (item != null)
            {
                source.Add(item);
            }
            // Only Images on the children of each rune icon are collected, not any Image on the
            // rune icon object itself.
            foreach (Transform runeIcon in this.runeIconBase1.transform)
            {
                foreach (Transform child in runeIcon.transform)
                {
                    Image image3 = child.GetComponent<Image>();
                    if (image3 != null)
                    {
                        source.Add(image3);
                    }
                }
            }
            foreach (Transform runeIcon in this.runeIconBase2.transform)
            {
                foreach (Transform child in runeIcon.transform)
                {
                    Image image4 = child.GetComponent<Image>();
                    if (image4 != null)
                    {
                        source.Add(image4);
                    }
                }
            }
            return source;
        }

        public List<Text> GetAllText()
        {
            List<Text> source = new List<Text>();
            source.AddRange(this.mainCardFrame.GetAllText());
            return source;
        }

        public void Setup(Card cardInfo)
        {
            this.m_cardInfo = cardInfo;
            this.mainCardFrame.Setup(this.m_cardInfo, 0L);
            this.CreateRuneIcon();
        }

        private void CreateRuneIcon()
        {
            // A null rune list creates no icons.
            if (this.m_cardInfo.runesList != null)
            {
                int num = 0;
                foreach (Rune rune in this.m_cardInfo.runesList)
                {
                    CardSaleRuneIcon icon = UnityEngine.Object.Instantiate<CardSaleRuneIcon>(this.runeIconPrefab);
                    icon.Setup(rune);
                    // Only the first rune goes under runeIconBase1; every later rune goes under
                    // runeIconBase2.
                    if (num == 0)
                    {
                        // Passing false keeps the prefab's local layout instead of its world
                        // position.
                        icon.transform.SetParent(this.runeIconBase1.transform, false);
                    }
                    else
                    {
                        icon.transform.SetParent(this.runeIconBase2.transform, false);
                    }
                    num++;
                }
            }
        }
    }
}
