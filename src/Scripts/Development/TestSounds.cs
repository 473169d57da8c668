/*
 * Singleton that plays decide and cancel clips one-shot through the attached AudioSource, stepping
 * through each clip array in turn.
 */
using UnityEngine;

namespace Quavibex.Development
{
	[RequireComponent(typeof(AudioSource))]
	public class TestSounds : SingletonComponent<TestSounds>
	{
		AudioSource source;
		[SerializeField]
		AudioClip[] decides;
		[SerializeField]
		AudioClip[] cancels;

		/// <summary>
		/// One index is shared by both arrays, so every call moves it forward for the other array
		/// too. It is incremented before use and wraps to 0 at the array's length, so the first
		/// call plays element 1 when the array has more than one clip.
		/// </summary>
		int index = 0;
		public AudioSource Source
		{
			get
			{
				if (source != null) return source;
				return source = GetComponent<AudioSource>();
			}
		}

		public void PlayNextDecideSound()
		{
			AudioClip clip = GetNextDecideSound();
			Source.PlayOneShot(clip);
		}

		public void PlayNextCancelSound()
		{
			AudioClip clip = GetNextCancelSound();
			Source.PlayOneShot(clip);
		}

		private AudioClip GetNextDecideSound()
		{
			index++;
			if (index >= this.decides.Length)
			{
				index = 0;
			}
			return this.decides[index];
		}

		private AudioClip GetNextCancelSound()
		{
			index++;
			if (index >= this.cancels.Length)
			{
				index = 0;
			}
			return this.cancels[index];
		}
	}
}
