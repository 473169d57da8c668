/*
 * Shakes its own GameObject by chaining Uween position tweens. One cycle moves +10 units, then to
 * -10, then back to the start, on X for "horizontal" and on Y for any other direction. Each cycle
 * lasts requiredSeconds (0.1 + 0.2 + 0.1 s) and restarts itself until the count runs out.
 */
using UnityEngine;
using System;
using Uween;

namespace Quavibex
{
  public class Shake : MonoBehaviour
  {
    public void ShakeObject(string direction, int times)
    {
      if (direction == "horizontal")
      {
        AddAnimationX(times);
      }
      else
      {
        AddAnimationY(times);
      }
    }

    private void AddAnimationX(int times)
    {
      var position = transform.localPosition;
      Action<int> repeatAction = AddAnimationX;
      Uween.FluentSyntax.Then(
        TweenX.Add(gameObject, requiredSeconds / 4, position.x + 10),
        () => {
          Uween.FluentSyntax.Then(
            TweenX.Add(gameObject, requiredSeconds / 2, position.x - 10),
            () => {
              Uween.FluentSyntax.Then(
                TweenX.Add(gameObject, requiredSeconds / 4, position.x),
                () => {
                  // With times = 2, the first cycle decrements to 1 and repeats, and the second
                  // decrements to 0 and stops, giving two shakes in 0.8 s.
                  if (--times != 0)
                  {
                    repeatAction(times);
                  }
                  // Snaps back to the position captured at the start of the cycle.
                  transform.localPosition = position;
                }
              );
            }
          );
        }
      );
    }

    private void AddAnimationY(int times)
    {
      var position = transform.localPosition;
      Action<int> repeatAction = AddAnimationY;
      Uween.FluentSyntax.Then(
        TweenY.Add(gameObject, requiredSeconds / 4, position.y + 10),
        () => {
          Uween.FluentSyntax.Then(
            TweenY.Add(gameObject, requiredSeconds / 2, position.y - 10),
            () => {
              Uween.FluentSyntax.Then(
                TweenY.Add(gameObject, requiredSeconds / 4, position.y),
                () => {
                  if (--times != 0)
                  {
                    repeatAction(times);
                  }
                  transform.localPosition = position;
                }
              );
            }
          );
        }
      );
    }

    /// <summary>
    /// Has the same value as ShakeManager's requiredSeconds, which times its callback as this cycle
    /// length multiplied by the count.
    /// </summary>
    private float requiredSeconds = 0.4f;
  }
}
