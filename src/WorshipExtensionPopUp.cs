/*
 * Shows a modal that lets the user spend magic to open the next room. Setup compares the user's
 * magic with the cost and enables the decision button only when the user can afford it. Deciding
 * sends an OpenRoom request, reads the new room and cost data from the reply, and opens the
 * completion popup. When that popup closes, this one removes itself and passes the room and data
 * to the decision callback. Buying opens the magic view and refreshes the numbers when it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using LWF;
using System;
using System.Collections;

namespace Quavibex
{
	public class WorshipExtensionPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public Action<Room, WorshipView.OpenNeedData> onDecisionEvent;

			public Action onCloseEvent;

			public WorshipView.OpenNeedData data;
		}

		private Action<Room, WorshipView.OpenNeedData> OnDecisionEvent;

		private Action OnCloseEvent;

		[SerializeField]
		private Text needMagicText;

		[SerializeField]
		private Text beforeHaveMagicText;

		[SerializeField]
		private Text afterHaveMagicText;

		[SerializeField]
		private UILWFPlayer arrow2Lwf;

		[SerializeField]
		protected Button decisionButton;

		[SerializeField]
		protected Button buyButton;

		[SerializeField]
		protected Button closeButton;

		private WorshipView.OpenNeedData info;

		private Room room;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			info = context.data;
			OnCloseEvent = context.onCloseEvent;
			OnDecisionEvent = context.onDecisionEvent;
			decisionButton.OnClickAsObservable().Subscribe(delegate
			{
				OnDecisionClick();
			});
			buyButton.OnClickAsObservable().Subscribe(delegate
			{
				OnBuyClick();
			});
			closeButton.OnClickAsObservable().Subscribe(delegate
			{
				OnCloseClick();
			});
			Setup();
			yield break;
		}

		private void Setup()
		{
			UserResource resource = SingletonComponent<UserService>.Instance.resource;
			arrow2Lwf.Load(OnLoadLwfArror2Player);
			needMagicText.text = info.needMagic.ToString();
			beforeHaveMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", resource.magic.ToString(), info.needMagic.ToString());
			// With 100 magic and a cost of 30, the after text shows a yellow 70 and the button is
			// enabled. With 20 magic, the button is disabled and the after text shows a fixed
			// message in red.
			if (resource.magic >= info.needMagic)
			{
				decisionButton.interactable = true;
				afterHaveMagicText.color = Color.yellow;
				afterHaveMagicText.text = (resource.magic - info.needMagic).ToString();
			}
			else
			{
				decisionButton.interactable = false;
				afterHaveMagicText.color = Color.red;
				afterHaveMagicText.text = "不足しています";
			}
		}

		private IEnumerator CallRequest()
		{
			RpcService _rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response _response = _rpc.ObtainResponse();
			// Requests room number openedRoomCount + 1. If the response has no result, nothing
			// follows and this popup stays open.
			yield return _rpc.CallWait(Quavibex.Commands.Palace.OpenRoom(info.openedRoomCount + 1), _response);
			if (_response.result != null)
			{
				AnalysisJson(_response.result);
			}
		}

		private void AnalysisJson(JsonObject jsonObj)
		{
			JsonObject @object = jsonObj.dictionary.GetObject("open_need_data");
			JsonObject object2 = jsonObj.dictionary.GetObject("open_room_data");
			// The server's values replace info, so the completion popup and the later decision
			// callback both see the updated counts rather than the ones this popup opened with.
			info = new WorshipView.OpenNeedData(@object.dictionary);
			room = new Room(object2.dictionary);
			WorshipExpandCompletionPopUp.Context context = new WorshipExpandCompletionPopUp.Context();
			context.info = info;
			context.onCloseEvent += OnClickCompleteCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		protected void OnDecisionClick()
		{
			StartCoroutine(CallRequest());
		}

		protected void OnBuyClick()
		{
			MagicView.Context context = new MagicView.Context();
			context.onCloseEvent += OnClickBuyPopUpCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		protected void OnCloseClick()
		{
			RemoveSelf();
			if (OnCloseEvent != null)
			{
				OnCloseEvent();
			}
		}

		protected void OnClickBuyPopUpCloseButton()
		{
			// Re-running Setup picks up any magic bought in the magic view and re-checks whether
			// the decision button should be enabled.
			Setup();
		}

		private void OnClickCompleteCloseButton()
		{
			RemoveSelf();
			if (OnDecisionEvent != null)
			{
				OnDecisionEvent(room, info);
			}
		}

		private void OnLoadLwfArror2Player(Movie movie)
		{
		}
	}
}
