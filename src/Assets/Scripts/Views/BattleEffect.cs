/*
 * Plays an LWF movie clip attached to the player's root movie and reports when it reaches its last
 * frame, with IsFinished and IsDetached tracking the clip between Attach and Detach.
 */
using System;
using LWF;
using UnityEngine;

namespace Quavibex.Battle
{
	public class BattleEffect : LWFPlayer
	{
		public event Action OnCompleteEvent = () => {
		};

		public bool IsFinished = true;
		public bool IsDetached = true;

		public bool Attach (string linkageName, string blendMode = "normal", bool reusable = true)
		{
			this.linkageName = linkageName;

			CurrentMovie = lwf._root.AttachMovie (linkageName, linkageName);

			if (CurrentMovie == null) {
				return false;
			}

			IsFinished = false;
			IsDetached = false;

			if (blendMode != "normal") {
				CurrentMovie.blendMode = (int)GetBlendMode (blendMode);
			}

			// On the last frame the handler removes itself, stops and hides the clip, then raises
			// OnCompleteEvent, and destroys the GameObject when reusable is false.
			CurrentMovie.AddEventHandler ("enterFrame", (m) => {
				if (m.currentFrame == m.totalFrames) {
					m.ClearEventHandler ("enterFrame");
					m.Stop ();

					m.SetVisible (false);
					IsFinished = true;
					OnCompleteEvent ();

					if (!reusable) {
						Destroy (gameObject);
					}
				}
			});

			return true;
		}

		public void Detach ()
		{
			IsDetached = true;
			if (CurrentMovie != null) {
				lwf._root.DetachMovie (CurrentMovie.attachName);
			}
			CurrentMovie = null;
		}
	}
}
