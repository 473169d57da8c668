/*
 * A popup shows a love value for two cards. It fills both card slots, shows the number, and starts
 * an LWF animation. It may also start tutorial 21. Closing runs an optional callback and then
 * removes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quavibex;
using Quavibex.Models;
using System;
using UniRx;
using LWF;

public class OpenLovePopUp : ViewBase
{
	[SerializeField] private OpenLoveCard character1;
	[SerializeField] private OpenLoveCard character2;
	[SerializeField] private Button closeButton;
	[SerializeField] private Text loveText;
	[SerializeField] private UILWFPlayer loveLwfPlayer;

	public class Context : ViewContext
	{
		public Love love;
		public OnClickColse onClickClose;
	}

	private Love love;
	private Context context;

	public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
	{
		// The "as" cast yields null if the context is of another type, and the next line would
		// then throw.
		context = viewLoadEvent.Context as Context;

		love = context.love;

		closeButton.OnClickAsObservable().Subscribe(_ =>
		{
			OnCompClick();
		});

		Setup();

		yield break;
	}

	private void Setup()
	{
		loveLwfPlayer.Load(OnLoadLwfPlayer);
		loveText.text = love.cardLove.ToString();
		character1.Setup(love.card1);
		character2.Setup(love.card2);

		// Tutorial 21 starts only when tutorials are not already done and the user's tutorial list
		// holds id 21.
		if(!SingletonComponent<TutorialService>.Instance.already)
		{
			SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
			{
				if(i.tutorialId == 21)
				{
					SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
				}
			});
		}
	}

	/// <summary>
	/// Here the callback is optional, unlike the Close handlers in the confirm views.
	/// </summary>
	private void OnCompClick()
	{
		if(context.onClickClose != null)
		{
			context.onClickClose();
		}

		RemoveSelf();
	}

	public delegate void OnClickColse();

	private void OnLoadLwfPlayer(Movie movie)
	{
		// The handler clears itself on the first render. The raycast, blend and "roop" setup
		// therefore runs once, after the movie has started rendering.
		loveLwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (Movie moviePlayer) =>
		{
			moviePlayer.lwf._root.ClearEventHandler("render");
			loveLwfPlayer.SetRayCast(false);
			loveLwfPlayer.OnSetBlendMode("add");
			loveLwfPlayer.GotoAndPlay("roop");
		});
	}
}
