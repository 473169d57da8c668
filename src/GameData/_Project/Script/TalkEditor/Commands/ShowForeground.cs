/*
 * Shows a foreground image for a talk command. The image is created once per image id and kept in
 * the static Foregrounds map, which ShakeManager also reads. Its texture is loaded from an asset
 * bundle, and the image fades in from alpha 0 to 1. When the fade completes, Finish runs and calls
 * the shared continue callback.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Uween;
using Quavibex.Models;

namespace Quavibex
{
  public class ShowForeground : TalkCommand
  {
    [SerializeField]
    private RawImage foregroundPrefab;
    private TweenVec1 tween;

    public static Dictionary<string, RawImage> Foregrounds = new Dictionary<string, RawImage>();

    public override void Invoke(JsonObject args)
    {
      var imageId = (string)args[Constants.ImageIdIndex];
      var pattern = (string)args[Constants.EffectPatternIndex];
      // Positions 2 and 3 are used only when the id is new; a repeated id keeps its earlier image
      // and position.
      var posX = (float)args[Constants.positionX];
      var posY = (float)args[Constants.positionY];
      var requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

      CreateInstance(imageId, posX, posY);
      SetTexture(imageId);

      switch (pattern)
      {
        case "fade" : default: ShowByFade(imageId, requiredSeconds); break;
      }
    }

    public override void Finish()
    {
      // Skipping moves an interrupted fade to its end before the script continues.
      if (tween != null && !tween.IsComplete)
      {
        tween.Skip();
      }
      tween = null;
      continueCallback();
    }

    private static class Constants
    {
      public const int ImageIdIndex = 0;
      public const int EffectPatternIndex = 1;
      public const int positionX = 2;
      public const int positionY = 3;
      public const int RequiredMilliSecondsIndex = 4;
    }

    private void CreateInstance(string imageId, float positionX, float positionY)
    {
      if (Foregrounds.ContainsKey(imageId))
      {
        return;
      }

      var foreground = Instantiate(foregroundPrefab);
      foreground.transform.SetParent(transform, false);
      foreground.transform.localScale = Vector3.one;
      foreground.transform.localPosition = new Vector3(positionX, positionY, 0);
      Foregrounds.Add(imageId, foreground);
    }

    private void SetTexture(string imageId)
    {
      var assetBundleService = SingletonComponent<AssetBundleService>.Instance;
      var foregroundTexture = assetBundleService.LoadAsset<Texture>(ImageHelper.GetForeground(imageId), BundleCacheLevel.MIN);

      // When the asset is missing, the image keeps whatever texture it already had and is not
      // resized.
      if (foregroundTexture == null)
      {
        return;
      }

      Foregrounds[imageId].texture = foregroundTexture;
      // Sizes the image to the texture's pixel dimensions.
      Foregrounds[imageId].SetNativeSize();
    }

    private void ShowByFade(string imageId, float requiredSeconds)
    {
      tween = Uween.FluentSyntax.Then(
        TweenA.Add(Foregrounds[imageId].gameObject, requiredSeconds, 1).From(0),
        () => { Finish(); }
      );
    }
  }
}
