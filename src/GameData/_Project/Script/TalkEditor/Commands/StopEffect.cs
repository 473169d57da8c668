/*
 * Ends effects started by PlayEffect. Invoke picks a container by effect name (an unknown name
 * means all of them), disposes every repeating spawn timer, and tells each child of the container
 * to fade out over the given duration while recording it in a list. Update then polls each frame
 * and calls the shared continue callback once none of the recorded objects remain. Sepia and
 * monochrome are removed from the UI camera directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
  public class StopEffect : TalkCommand
  {
    [SerializeField]
    private GameObject fireContainer;
    [SerializeField]
    private GameObject rainContainer;
    [SerializeField]
    private GameObject fogContainer;
    [SerializeField]
    private GameObject bloodContainer;
    [SerializeField]
    private GameObject smokeContainer;

    private bool isFinishChecking;
    /// <summary>
    /// Objects are only ever added; destroyed Unity objects compare equal to null, so finished ones
    /// stop blocking without being removed.
    /// </summary>
    private List<GameObject> list = new List<GameObject>();

    void OnDestroy()
    {
      // When this component is destroyed, Finish stops every effect instantly and strips both
      // camera effects.
      Finish();
    }

    public override void Invoke(JsonObject args)
    {
      var effect = (string)args[0];
      var requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[4]);

      switch (effect)
      {
        case "fire":
          DestroyEffect(fireContainer, requiredSeconds);
          break;
        // Both rain variants share one container.
        case "rain" : case "heavy_rain":
          DestroyEffect(rainContainer, requiredSeconds);
          break;
        case "black_fog":
          DestroyEffect(fogContainer, requiredSeconds);
          break;
        case "blood_splash":
          DestroyEffect(bloodContainer, requiredSeconds);
          break;
        case "black_smoke":
          DestroyEffect(smokeContainer, requiredSeconds);
          break;
        case "sepia":
          Destroy(SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.SepiaTone>());
          break;
        case "monochrome":
          Destroy(SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>());
          break;
        default:
          DestroyEffect(fireContainer, requiredSeconds);
          DestroyEffect(rainContainer, requiredSeconds);
          DestroyEffect(fogContainer, requiredSeconds);
          DestroyEffect(bloodContainer, requiredSeconds);
          DestroyEffect(smokeContainer, requiredSeconds);
          break;
      }
      // Set for every effect name, including sepia and monochrome, which add nothing to the list.
      isFinishChecking = true;
    }

    void Update()
    {
      if (!isFinishChecking)
      {
        return;
      }

      // Find returns null when no entry is still alive, which includes an empty list.
      if (list.Find((i) => i != null) == null)
      {
        isFinishChecking = false;
        continueCallback();
      }
    }

    private void DestroyEffect(GameObject container, float requiredSeconds)
    {
      // Disposes every timer, not just the one for this container, so stopping any effect halts
      // all further spawning.
      if(PlayEffect.stream.Count != 0) {
        // The keys are copied first because removing from a dictionary while iterating its Keys
        // throws.
        var keysCopy = new List<string>(PlayEffect.stream.Keys);
        keysCopy.ForEach((key) => {
          PlayEffect.stream[key].Dispose();
          PlayEffect.stream.Remove(key);
        });
      }

      if (container == null)
      {
        return;
      }

      foreach(Transform tra in container.transform)
      {
        list.Add(tra.gameObject);
        // Every child of a container must carry an EffectBase component.
        tra.GetComponent<EffectBase>().IsFinished = true;
        tra.GetComponent<EffectBase>().Finish("fade", requiredSeconds);
      }
    }

    public override void Finish()
    {
      // A zero duration ends the effects without a fade.
      DestroyEffect(fireContainer, 0);
      DestroyEffect(rainContainer, 0);
      DestroyEffect(fogContainer, 0);
      DestroyEffect(bloodContainer, 0);
      DestroyEffect(smokeContainer, 0);

      Destroy(SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.SepiaTone>());
      Destroy(SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>());
    }
  }
}
