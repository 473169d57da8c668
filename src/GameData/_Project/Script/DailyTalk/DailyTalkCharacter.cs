/*
 * Wraps a UICharacter for daily talk: Setup stores the card and starts showing its character, and
 * as a coroutine it finishes only once the character reports loaded.
 */
using UnityEngine;
using UI = UnityEngine.UI;
using System.Collections;

namespace Quavibex
{
  public class DailyTalkCharacter : MonoBehaviour
  {
    [SerializeField]
    private UICharacter uiCharacter;

    /// <summary>
    /// Null until Setup runs, so GetName must be called after Setup.
    /// </summary>
    Quavibex.Models.Card card;

    public IEnumerator Setup(Quavibex.Models.Card card)
    {
      this.card = card;
      uiCharacter.ShowCharacter(this.card.cardId);

      while (!uiCharacter.CheckLoad())
      {
        yield return null;
      }
    }

    public string GetName()
    {
      return this.card.cardName;
    }

    public UICharacter GetUiCharacter()
    {
      return uiCharacter;
    }

    public UI.RawImage GetCharImage()
    {
      return uiCharacter.GetImage();
    }

    public bool CheckLoad()
    {
      return uiCharacter.CheckLoad();
    }
  }
}
