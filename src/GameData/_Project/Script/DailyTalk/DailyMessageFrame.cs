/*
 * Holds a character name and message from SetMessage and writes them to the text fields only when
 * StartMessage runs, then loads the next-page icon animation.
 */
using UnityEngine;

using UniRx;
using Uween;
using UI = UnityEngine.UI;

namespace Quavibex
{
  public class DailyMessageFrame : MonoBehaviour
  {
    [SerializeField]
    private UI.Text nameText;
    [SerializeField]
    private UI.Text messageText;
    [SerializeField]
    private UILWFPlayer nextIconLwf;

    string viewCharaName;
    string viewMessage;

    public void SetMessage(string charaName, string message)
    {
      viewCharaName = charaName;
      viewMessage = message;
    }

    public void StartMessage()
    {
      nameText.text = viewCharaName;
      // Names longer than 12 characters turn on best-fit sizing so they can shrink to fit the name
      // field.
      if (12 < nameText.text.Length)
        nameText.resizeTextForBestFit = true;

      messageText.text = viewMessage;

      nextIconLwf.Load();
    }
  }
}
