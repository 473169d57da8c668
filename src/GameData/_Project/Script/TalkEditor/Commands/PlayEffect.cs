/*
 * Starts weather and mood effects for a talk script by spawning effect prefabs into per-effect
 * container objects. For ongoing effects it also registers repeating UniRx timers that keep
 * spawning new instances. Invoke picks the effect by name and passes the pattern and duration to
 * each spawned instance. The timers are stored in the static stream dictionary under the effect's
 * key, so StopEffect can dispose them and fade out what sits in the containers. Sepia and
 * monochrome instead add an image effect component to the UI camera.
 */
using UnityEngine;

using System.Collections.Generic;

using UniRx;
using Uween;
using Quavibex.Models;

namespace Quavibex
{
  public class PlayEffect : TalkCommand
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
    [SerializeField]
    private Fire fire;
    [SerializeField]
    private Spark spark1;
    [SerializeField]
    private Rain rain2;
    [SerializeField]
    private HeavyRain rain3;
    [SerializeField]
    private BlackFog fog1;
    [SerializeField]
    private BlackFog fog2;
    [SerializeField]
    private BlackFog fog3;
    [SerializeField]
    private BloodSplash bloodSplash;
    [SerializeField]
    private BlackSmoke blackSmoke1;
    [SerializeField]
    private BlackSmoke blackSmoke2;
    [SerializeField]
    private Shader sepia;
    [SerializeField]
    private Shader monochrome;

    /// <summary>
    /// Shared across all instances and read by StopEffect, which disposes and removes every entry.
    /// Dictionary.Add throws when the key already exists, so the same looping effect cannot be
    /// started a second time until StopEffect has cleared it.
    /// </summary>
    public static Dictionary<string, System.IDisposable> stream = new Dictionary<string, System.IDisposable>();

    public override void Invoke(JsonObject args)
    {
      // Arguments are positional: 0 is the effect name, 1 is the pattern handed to each instance,
      // and 4 is the duration in milliseconds; 2 and 3 are not read here.
      var effect = (string)args[0];
      var pattern = (string)args[1];
      var requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[4]);

      switch (effect)
      {
          // Fire registers two timers, "fire" and "spark", and both spawn into the fire container.
          case "fire":
            PlayFireEffect(pattern, requiredSeconds);
            PlaySparkEffect(pattern, requiredSeconds);
          break;
          case "rain":
            PlayRainEffect(pattern, requiredSeconds);
          break;
          case "black_fog":
            PlayBlackFogEffect(pattern, requiredSeconds);
          break;
          case "blood_splash":
            PlayBloodSplashEffect(pattern, requiredSeconds);
          break;
          case "black_smoke":
            PlayBlackSmokeEffect(pattern, requiredSeconds);
          break;
          case "sepia":
            // The component is added and then fetched again so its shader can be set; StopEffect
            // later finds it by type on the same camera to remove it.
            SingletonComponent<CameraService>.Instance.UiCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.SepiaTone>();
            SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.SepiaTone>().shader = sepia;
          break;
          case "monochrome":
            SingletonComponent<CameraService>.Instance.UiCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Grayscale>();
            SingletonComponent<CameraService>.Instance.UiCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().shader = monochrome;
          break;
          // An unknown effect name does nothing.
          default:
          break;
      }
    }

    private void PlayFireEffect(string pattern, float requiredSeconds)
    {
      // Two fire instances start at once, and the timer then adds one more every 6 seconds; the
      // closure reuses fireEffect only as a scratch variable.
      var fireEffect = Instantiate(fire);
      fireEffect.transform.SetParent(fireContainer.transform, false);
      fireEffect.Initialize(pattern, requiredSeconds);

      fireEffect = Instantiate(fire);
      fireEffect.transform.SetParent(fireContainer.transform, false);
      fireEffect.Initialize(pattern, requiredSeconds);

      // Timer(6s).Repeat() resubscribes after each emission, so a spawn happens every 6 seconds
      // until the subscription is disposed.
      stream.Add("fire", Observable
        .Timer(System.TimeSpan.FromSeconds(6))
        .Repeat()
        .Subscribe(_ =>
          {
            fireEffect = Instantiate(fire);
            fireEffect.transform.SetParent(fireContainer.transform, false);
            fireEffect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    private void PlaySparkEffect(string pattern, float requiredSeconds)
    {
      var sparkEffect = Instantiate(spark1);
      sparkEffect.transform.SetParent(fireContainer.transform, false);
      sparkEffect.Initialize(pattern, requiredSeconds);

      stream.Add("spark", Observable
        .Timer(System.TimeSpan.FromSeconds(5))
        .Repeat()
        .Subscribe(_ =>
          {
            sparkEffect = Instantiate(spark1);
            sparkEffect.transform.SetParent(fireContainer.transform, false);
            sparkEffect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    private void PlayRainEffect(string pattern, float requiredSeconds)
    {
      // With a 10 ms timer a new rain instance is requested every 10 ms, so rain is built from
      // many separate instances rather than from one object.
      stream.Add("rain", Observable
        .Timer(System.TimeSpan.FromMilliseconds(10))
        .Repeat()
        .Subscribe(_ =>
          {
            var rain2Effect = Instantiate(rain2);
            rain2Effect.transform.SetParent(rainContainer.transform, false);
            rain2Effect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    private void PlayHeavyRainEffect(string pattern, float requiredSeconds)
    {
      stream.Add("heaby_rain", Observable
        .Timer(System.TimeSpan.FromMilliseconds(1))
        .Repeat()
        .Subscribe(_ =>
          {
            var heavyRainEffect = Instantiate(rain3);
            heavyRainEffect.transform.SetParent(rainContainer.transform, false);
            heavyRainEffect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    private void PlayBlackFogEffect(string pattern, float requiredSeconds)
    {
      // The fog3 layer is faded from alpha 0 to 0.8 over the duration instead of being initialized
      // like the other fog layers.
      var fog3Effect = Instantiate(fog3);
      fog3Effect.transform.SetParent(fogContainer.transform, false);
      Uween.FluentSyntax.Then(TweenA.Add(fog3Effect.gameObject, requiredSeconds, 0.8f).From(0), () =>
        {}
      );

      for (var i = 0; i < 2; i++)
      {
        var fog2Effect = Instantiate(fog1);
        fog2Effect.transform.SetParent(fogContainer.transform, false);
        fog2Effect.Initialize(pattern, requiredSeconds);
      }

      stream.Add("black_fog", Observable
        .Timer(System.TimeSpan.FromSeconds(1.5))
        .Repeat()
        .Subscribe(_ =>
          {
            // Random.Range(0, 2) with ints returns 0 or 1, so each 1.5-second spawn picks fog1 or
            // fog2 with equal chance.
            var fogEffect = 0 < UnityEngine.Random.Range(0, 2) ? fog1 : fog2;
            var fog2Effect = Instantiate(fogEffect);
            fog2Effect.transform.SetParent(fogContainer.transform, false);
            fog2Effect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    private void PlayBloodSplashEffect(string pattern, float requiredSeconds)
    {
      // Blood splash is a single instance with no timer, so it adds no stream entry.
      var bloodSplashEffect = Instantiate(bloodSplash);
      bloodSplashEffect.transform.SetParent(bloodContainer.transform, false);
      bloodSplashEffect.Initialize(pattern, requiredSeconds);
    }

    private void PlayBlackSmokeEffect(string pattern, float requiredSeconds)
    {
      // The three blackSmoke1 copies only fade in from alpha 0 to 1; the repeating part is
      // blackSmoke2, which respawns every 3 seconds.
      for (var i = 0; i < 3; i++)
      {
        var blackSmokeEffect = Instantiate(blackSmoke1);
        blackSmokeEffect.transform.SetParent(smokeContainer.transform, false);
        Uween.FluentSyntax.Then(TweenA.Add(blackSmokeEffect.gameObject, requiredSeconds, 1).From(0), () =>
          {}
        );
      }

      var blackSmoke2Effect = Instantiate(blackSmoke2);
      blackSmoke2Effect.transform.SetParent(smokeContainer.transform, false);
      blackSmoke2Effect.Initialize(pattern, requiredSeconds);

      stream.Add("black_smoke", Observable
        .Timer(System.TimeSpan.FromSeconds(3))
        .Repeat()
        .Subscribe(_ =>
          {
            blackSmoke2Effect = Instantiate(blackSmoke2);
            blackSmoke2Effect.transform.SetParent(smokeContainer.transform, false);
            blackSmoke2Effect.Initialize(pattern, requiredSeconds);
          }
        )
      );
    }

    /// <summary>
    /// Does nothing; running effects are ended by StopEffect.
    /// </summary>
    public override void Finish()
    {
    }
  }
}
