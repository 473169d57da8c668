/*
 * Modal view with a single close button that removes it; the subscription is made during load,
 * which finishes in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;


namespace Quavibex
{
  public class Event16122802DescriptionView : ViewBase
  {
    public class Context : ViewContext
    {
      public Context() {
      }
    }

    [SerializeField]
    private UnityEngine.UI.Button closeButton;

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      Initialized();

      yield break;
    }

    private void Initialized ()
    {
      // 閉じるボタン
      closeButton.OnClickAsObservable().Subscribe((_) =>
      {
        OnClickCloseButton();
      });
    }

    private void OnClickCloseButton()
    {
      RemoveSelf();
    }

  }
}
