/*
 * Starts and stops an animation by setting the assigned Animator's "Play" bool.
 */
using UnityEngine;

namespace Quavibex
{
	public class WorshipFurnitureAnimetion : MonoBehaviour
	{
		[SerializeField]
		public Animator animater;

		public void Play()
		{
			animater.SetBool("Play", true);
		}

		public void Stop()
		{
			animater.SetBool("Play", false);
		}
	}
}
