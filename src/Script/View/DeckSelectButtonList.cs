/*
 * Prepares the first nine entries of the assigned deck buttons. Each existing deck gets a numbered
 * name, an expedition icon flag and a click that reports its index. The remaining slots up to the
 * ninth are shown locked and blank. DeckButtons collects the buttons in slot order, and the
 * serialized array needs at least nine entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class DeckSelectButtonList : MonoBehaviour
    {
        [SerializeField]
        private Transform deckPagerRoot;

        [SerializeField]
        private GameObject content;

        [SerializeField]
        private DeckButton[] deckButtons;

        /// <summary>
        /// Kanji numerals from one to ten used to build each label; for example, index 1 gives
        /// "第二部隊".
        /// </summary>
        private readonly string[] deckIndexName = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

        public List<DeckButton> DeckButtons
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a parameterless action that calls action with the t1 captured when Closure was
        /// called.
        /// </summary>
        public static Action Closure<T1>(T1 t1, Action<T1> action)
        {
            return () => action(t1);
        }

        public void Setup(List<Deck> deckList, Action<int> onClickDeckSelectButton)
        {
            DeckButtons = new List<DeckButton>();

            for (var i = 0; i < deckList.Count; ++i)
            {
                DeckButtons.Add(deckButtons[i]);
                // This flag goes to isExpedition, so decks with any card at location 7 show the
                // deck icon, while the false third argument keeps the button unlocked.
                var locked = deckList[i].cards.Find(card => card.location == 7L) != null;
                deckButtons[i].Setup(string.Format("第{0}部隊", deckIndexName[i]), locked, false);

                // The index is copied on each pass so that every subscription reports its own deck
                // instead of the loop's final value.
                var index = i;
                deckButtons[i].Button.OnClickAsObservable()
                    .Select(_ => index)
                    .Subscribe(idx =>
                    {
                        if (onClickDeckSelectButton != null)
                        {
                            onClickDeckSelectButton(idx);
                        }
                    });
            }

            // Slots from deckList.Count through index 8 become locked and unnamed; with nine or
            // more decks this loop does nothing.
            for (var i = deckList.Count; i < 9; ++i)
            {
                DeckButtons.Add(deckButtons[i]);
                deckButtons[i].Setup(string.Empty, false, true);
            }
        }

        private DeckButton CreateDeckButton(int index)
        {
            var go = Instantiate(deckButtons[index % deckButtons.Length]);
            go.gameObject.SetActive(true);
            go.transform.SetParent(content.transform);
            var deckButton = go.GetComponentInChildren<DeckButton>();
            DeckButtons.Add(deckButton);
            return deckButton;
        }
    }
}
