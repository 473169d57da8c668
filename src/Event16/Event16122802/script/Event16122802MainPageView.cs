/*
 * Main page view with two buttons: close removes the page, and the description button opens
 * Event16122802DescriptionView as a modal. Both subscriptions are made during load, which finishes
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UniRx;



namespace Quavibex
{
  public class Event16122802MainPageView : ViewBase
  {
    public class Context : ViewContext
    {
      public Context() {
      }
    }

    [SerializeField]
    private UnityEngine.UI.Button closeButton;
    [SerializeField]
    private UnityEngine.UI.Button descriptionButton;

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
		descriptionButton.OnClickAsObservable().Subscribe((_) =>
		{
				OnClickDescriptionButton();
		});
	}

	private void OnClickCloseButton()
    {
      RemoveSelf();
    }

    private void OnClickDescriptionButton()
    {
        // This page is not removed when the description opens.
        SingletonComponent<ViewService>.Instance.AddModalView(new Event16122802DescriptionView.Context() { });
    }

  }
}
