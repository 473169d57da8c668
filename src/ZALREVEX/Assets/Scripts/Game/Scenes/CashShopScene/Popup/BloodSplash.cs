/*
 * Plays a 20-frame flipbook on the image's children: after a delay it shows one child at a time,
 * in sibling order, every 0.02 seconds.
 */
namespace Quavibex
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class BloodSplash : EffectBase
    {
        private int pos;

        /// <summary>
        /// The pattern argument is ignored; requiredSeconds is only the delay before the first
        /// frame.
        /// </summary>
        public void Initialize(string pattern, float requiredSeconds)
        {
            Play(requiredSeconds);
        }

        private void Play(float requiredSeconds)
        {
            Observable.Timer(System.TimeSpan.FromSeconds(requiredSeconds))
                      .Subscribe(_ =>
                       {
                           // Repeat resubscribes to the 0.02 s timer each time it fires, and
                           // TakeWhile ends the loop once pos reaches 20. Children 0 to 19 each
                           // get one tick, about 0.4 s in total.
                           Observable.Repeat(Observable.Timer(System.TimeSpan.FromSeconds(0.02f)))
                                     .TakeWhile(__ => pos < 20)
                                     .Subscribe(__ =>
                                      {
                                          // 当たり判定がなくなった時も回ることがあるので
                                          if (this == null) { return; }
                                          foreach (Transform child in Image.transform)
                                          {
                                              // Only the child whose sibling index equals pos
                                              // stays active, so exactly one frame shows per tick.
                                              child.gameObject.SetActive(child.GetSiblingIndex() == pos);
                                          }
                                          pos++;
                                      })
                                     .AddTo(this);
                       });
        }
    }
}
