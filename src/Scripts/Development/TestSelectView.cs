/*
 * Debug screen for entering a quest directly. On load it wires the start and home buttons and
 * gives up any quest the server still reports as in progress. Start sends the quest id and deck
 * number to a debug enter command, then switches to the talk view with the returned quest data and
 * the skip toggle's state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UniRx;

namespace Quavibex
{
	public class TestSelectView : ViewBase
	{
		public class Context : ViewContext { }

		[SerializeField]
		private InputField questIdUI;
		[SerializeField]
		private InputField deckNoUI;
		[SerializeField]
		private Button button;

		[SerializeField]
		private Button HomeButton;

		[SerializeField]
		private Toggle SkipTpggle;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			button.OnClickAsObservable().Subscribe(_ => OnClickButton());
			HomeButton.OnClickAsObservable().Subscribe(_ => ViewService.Instance.ChangeView(new HomeView.Context()));

			// クエストが残っていたら
			RpcService rpc = RpcService.Instance;
			var res = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.Quest.HasQuest(), res);
			if ((bool)res.result)
			{
				yield return rpc.CallWait(Commands.Quest.GiveUp(), res);
			}
		}

		void OnClickButton()
		{
			StartCoroutine(Exec());
		}

		IEnumerator Exec()
		{
			RpcService rpc = RpcService.Instance;
			var res = rpc.ObtainResponse();
			string questId = questIdUI.text;
			// Deck number is typed 1-based and sent 0-based, so entering 1 sends 0. Text that is
			// not a number makes int.Parse throw.
			int deckIndex = int.Parse(deckNoUI.text) - 1;
			yield return rpc.CallWait(Commands.Quest.DebugEnter(questId, deckIndex), res);
			ViewService.Instance.ChangeView(new TalkView.Context(new Models.QuestShared((JsonDictionary)res.result, SkipTpggle.isOn, deckIndex), null, false));
		}
	}
}
