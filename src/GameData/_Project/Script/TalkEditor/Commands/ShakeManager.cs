/*
 * Routes a shake command to the objects it names and signals completion after a fixed time.
 * "window" selects all backgrounds, foregrounds and characters. "background" selects the
 * background stored under that key, a target starting with "fore" selects a foreground by key, and
 * any other target selects a character by key; each object needs a Shake component. The callback
 * runs after requiredSeconds × times (3 shakes give 1.2 s), whether or not anything was found to
 * shake.
 */
using UnityEngine;
using System;
using UniRx;

namespace Quavibex
{
  public class ShakeManager : MonoBehaviour
  {
    [SerializeField]
    private CharacterManager characterManager;

    public void Shake(JsonObject args, Action callback)
    {
      var target = (string)args[Constants.TargetIndex];
      var direction = (string)args[Constants.DirectionIndex];
      var times = (int)args[Constants.TimesIndex];

      if (target == "window")
      {
        foreach (var image in ShowBackground.Backgrounds)
        {
          image.Value.GetComponent<Shake>().ShakeObject(direction, times);
        }

        foreach (var image in ShowForeground.Foregrounds)
        {
          image.Value.GetComponent<Shake>().ShakeObject(direction, times);
        }

        foreach (var character in characterManager.Characters)
        {
          character.Value.GetComponent<Shake>().ShakeObject(direction, times);
        }
      }
      else
      if (target == "background")
      {
        // The key looked up is the literal "background", since that is what target holds in this
        // branch.
        if (ShowBackground.Backgrounds.ContainsKey(target))
        {
          ShowBackground.Backgrounds[target].GetComponent<Shake>().ShakeObject(direction, times);
        }
      }
      else
      if (target.StartsWith("fore", StringComparison.Ordinal))
      {
        if (ShowForeground.Foregrounds.ContainsKey(target))
        {
          ShowForeground.Foregrounds[target].GetComponent<Shake>().ShakeObject(direction, times);
        }
      }
      else
      {
        if (characterManager.Characters.ContainsKey(target))
        {
          characterManager.Characters[target].GetComponent<Shake>().ShakeObject(direction, times);
        }
      }

      Observable
        .Timer(System.TimeSpan.FromSeconds(requiredSeconds * times))
        .Subscribe(_ => callback());
    }

    private static class Constants
    {
      public const int TargetIndex = 0;
      public const int DirectionIndex = 1;
      public const int TimesIndex = 2;
    }

    /// <summary>
    /// Equal to Shake's cycle length, so the callback fires as the last cycle ends.
    /// </summary>
    private float requiredSeconds = 0.4f;
  }
}
