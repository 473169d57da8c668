// Stand-in for Unity's audio components: AudioSource keeps its clip and settings and a play
// position that runs with the simulated (unscaled) clock; nothing is heard. AudioListener.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[SerializeField] float m_volume = 1f, m_pitch = 1f;
		[SerializeField] bool m_loop;
		bool m_playing;
		double m_baseTime;      // clock time at which the position was m_basePos
		float m_basePos;
		double m_oneShotsEnd;   // clock time at which the last PlayOneShot sound ends

		static double Now { get { return Time.s_unscaled; } }

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }

		// Seconds played since Play, before looping or the clip's end is applied.
		float RawPosition { get { return m_basePos + (float)(Now - m_baseTime) * m_pitch; } }
		bool ClipPlaying { get { return m_playing && m_clip != null && (m_loop || RawPosition < m_clip.length); } }

		void Rebase(float position)
		{
			m_basePos = position;
			m_baseTime = Now;
		}

		public bool isPlaying { get { return ClipPlaying || Now < m_oneShotsEnd; } }

		/// <summary>The play position in seconds (0 when stopped or when the clip has ended).</summary>
		public float time
		{
			get {
				if (!ClipPlaying) return 0f;
				var p = RawPosition;
				return m_loop ? p % m_clip.length : p;
			}
			set {
				if (m_clip == null) return;
				Rebase(Mathf.Clamp(value, 0f, m_clip.length));
			}
		}
		public int timeSamples
		{
			get { return m_clip == null ? 0 : (int)(time * m_clip.frequency); }
			set { if (m_clip != null) time = (float)value / m_clip.frequency; }
		}

		/// <summary>Plays the clip from its start; a disabled source does not play, as in Unity.</summary>
		public void Play()
		{
			if (m_clip == null || !isActiveAndEnabled) return;
			m_playing = true;
			Rebase(0f);
		}
		public void Stop()
		{
			m_playing = false;
			m_oneShotsEnd = 0;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || m_pitch == 0f || !isActiveAndEnabled) return;
			var end = Now + clip.length / Mathf.Abs(m_pitch);
			if (end > m_oneShotsEnd) m_oneShotsEnd = end;
		}
	}

	public sealed class AudioListener : Behaviour { }
}
