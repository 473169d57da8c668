/*
 * Types out a line of dialogue one piece per tick while keeping rich-text tags balanced. ShowText
 * sets the speaker name, stores the text and callback, and starts a chain of empty tweens. Each
 * tween end appends the next piece until the text is used up, then shows the full text, reveals
 * the next icon and calls the callback. FinishStream moves the position to the end, so the pending
 * step takes the finishing branch.
 */
using UnityEngine;
using UI = UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using UniRx;
using Uween;

namespace Quavibex
{
  public class TextManager : MonoBehaviour
  {
    [SerializeField]
    private UI.Text characterName;
    [SerializeField]
    private UI.Text scriptText;
    [SerializeField]
    private UILWFPlayer nextIconLwf;

    private string startTag = string.Empty;
    private string endTag = string.Empty;
    private string playText = string.Empty;
    private float playTextSpeedAsSeconds = 0.03f;
    private int playTextPosition = 0;
    private TweenNull playingTween;
    private Action callback;

    public void Initialize()
    {
      characterName.text = string.Empty;
      scriptText.text = string.Empty;
      startTag = string.Empty;
      endTag = string.Empty;
      playText = string.Empty;
      playTextSpeedAsSeconds = 0.03f;
      playTextPosition = 0;
      playingTween = null;
    }

    public void ShowText(JsonObject args, string text, Action callback)
    {
      nextIconLwf.Load();
      nextIconLwf.OnSetVisible(false);

      // Empty text clears both fields and calls back at once, without typing.
      if (text == string.Empty)
      {
        characterName.text = string.Empty;
        scriptText.text = string.Empty;
        callback();
        return;
      }

      if (args[Constants.TargetIndex] != null)
      {
        // A primitive value here blanks the name; otherwise the name is read from its "card_name"
        // field. Names over 11 characters turn best fit on, and shorter ones turn it off.
        characterName.text = args[Constants.TargetIndex].IsPrimitive ? string.Empty : (string)args[Constants.TargetIndex]["card_name"];
        characterName.resizeTextForBestFit = characterName.text.Length > 11;
      }

      scriptText.text = string.Empty;
      playTextPosition = 0;
      // "<br>" tags become line breaks before typing starts.
      playText = text.Replace("<br>", "\n");
      this.callback = callback;

      ShowCharacter();
    }

    private void ShowCharacter()
    {
      Action repeat = ShowCharacter;

      playingTween = Uween.FluentSyntax.Then(
        TweenNull.Add(scriptText.gameObject, playTextSpeedAsSeconds),
        () =>
        {
          if (playTextPosition >= playText.Length)
          {
            scriptText.text = playText;
            nextIconLwf.OnSetVisible(true);
            callback();
          }
          else
          {
            scriptText.text += GetOutputString();
            repeat();
          }
        }
      );
    }

    public void FinishStream(Action callback)
    {
      this.callback = callback;
      playTextPosition = playText.Length;

      if (playingTween != null)
      {
        playingTween.Skip();
        playingTween = null;
      }

      startTag = string.Empty;
      endTag = string.Empty;
    }

    /// <summary>
    /// Returns one visible character wrapped in the currently open tags, so the growing text stays
    /// valid rich text. For "a&lt;b&gt;c&lt;/b&gt;", the first call returns "a". The second reads
    /// "&lt;b&gt;", records "&lt;/b&gt;" and returns "&lt;b&gt;c&lt;/b&gt;". The third meets
    /// "&lt;/b&gt;", drops the pair and returns "", after which the finishing branch shows the
    /// whole text.
    /// </summary>
    private string GetOutputString()
    {
      var text = playTextPosition < playText.Length ? playText[playTextPosition++].ToString() : string.Empty;

      if (text == "<" && playText[playTextPosition].ToString() != "/")
      {
        while (playText[playTextPosition].ToString() != ">")
        {
          text += playText[playTextPosition++].ToString();
        }
        text += playText[playTextPosition++].ToString();

        startTag += text;
        var closeTag = Regex.IsMatch(startTag, @"<b>$") ? "</b>"
          : Regex.IsMatch(startTag, @"<i>$") ? "</i>"
          : Regex.IsMatch(startTag, @"<size=[0-9]+>$") ? "</size>"
          : Regex.IsMatch(startTag, @"<color.*?>$") ? "</color>"
          : string.Empty;
        // Closing tags are prepended so they close in reverse order of opening; an unrecognised
        // tag adds no closing tag.
        endTag = closeTag + endTag;

        text = GetOutputString();
      }
      else
      if (text == "<" && playText[playTextPosition].ToString() == "/")
      {
        // Removes the last opening tag and the first closing tag, which are the innermost pair.
        startTag = Regex.Replace(startTag, @"(.*)<.+?>$", "$1");
        endTag = Regex.Replace(endTag, @"^<.*?>", string.Empty);

        while (playText[playTextPosition].ToString() != ">")
        {
          text += playText[playTextPosition++];
        }
        text += playText[playTextPosition++];

        text = GetOutputString();
      }

      return startTag + text + endTag;
    }

    private static class Constants
    {
      public const int TargetIndex = 0;
      public const int ExpressionIndex = 2;
    }
  }
}
