/*
 * Runs the popup shown after a failed quest. Each of the four buttons saves the check box state
 * under "QuestFailedPopupSkip" and then switches view, and both the close button and the quest
 * button lead back to the quest view. The buttons only respond once the view has loaded, because
 * their subscriptions are made then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Quavibex.Models;
using ServerSelect = Quavibex.QuestView.ServerSelect;

namespace Quavibex {
public class QuestFailedPopup : ViewBase
{

	[SerializeField]
	private Button allUnitButton;

	[SerializeField]
	private Button gachaButton;

	[SerializeField]
	private Button questButton;

	[SerializeField]
	private CheckBoxButton checkButton;

	[SerializeField]
	private Button closeButton;

	public class Context : ViewContext
	{
	}

	// ビュー開始処理
	public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
		
		// Each call adds another handler to every button, so it must run once per load or one
		// click would save and change view twice.
		SubscribeStream ();
		
		yield break;
	}

	public void SubscribeStream() {
		allUnitButton.OnClickAsObservable ().Subscribe ( _ => {

			// The check box value is stored before ChangeView, so the choice is kept whichever
			// button the player leaves by.
			SingletonComponent<SaveDataService>.Instance.SetValue("QuestFailedPopupSkip", checkButton.Checked);
			SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
		});

		gachaButton.OnClickAsObservable ().Subscribe ( _ => {
			SingletonComponent<SaveDataService>.Instance.SetValue("QuestFailedPopupSkip", checkButton.Checked);
			SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
		});

		questButton.OnClickAsObservable ().Subscribe (_ => {

			SingletonComponent<SaveDataService>.Instance.SetValue("QuestFailedPopupSkip", checkButton.Checked);
			SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context());
		});

		closeButton.OnClickAsObservable ().Subscribe(_ =>{
			SingletonComponent<SaveDataService>.Instance.SetValue("QuestFailedPopupSkip", checkButton.Checked);
			SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context());
		});
	}
}

}
