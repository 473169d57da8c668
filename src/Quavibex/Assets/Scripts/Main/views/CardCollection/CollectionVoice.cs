/*
 * Binds one voice entry, and its condition text is always shown. A released voice gets a click
 * handler that loads and plays it by card id and voice_name. An unreleased one shows the
 * unreleased icon and disables its button.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
  public class CollectionVoice : MonoBehaviour
  {
    [SerializeField] private Button button;
    public Button Button {
      get {
        return button;
      }
    }
    [SerializeField] private Image unreleasedIcon;
    [SerializeField] private Text voiceCondition;

    public void Initialize(JsonObject voice, long cardId)
    {
      voiceCondition.text = (string)voice["description"];

      if ((bool)voice["is_released"])
      {
        unreleasedIcon.gameObject.SetActive(false);

        Button
          .OnClickAsObservable()
          .Subscribe(
              _ => SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(cardId, (long)voice["voice_name"])
          );
      }
      else
      {
        unreleasedIcon.gameObject.SetActive(true);
        Button.interactable = false;
      }
    }
  }
}
