/*
 * Plays background music, sound effects and voices through a pool of per-channel audio players.
 * BGM requests are only queued by Play; the next Update starts a coroutine that loads the clip
 * from an asset bundle, registers it with SoundManager and records it as current once SoundManager
 * reports it started. Sound effects and voices follow one path: an Inner coroutine loads the asset
 * the first time its path is seen, rebuilds the matching clip table with that key through an
 * Initialize method, stops the channel if the same key is still playing, then hands the clip and a
 * SoundManager volume to the channel's SoundEffect component. Channel objects are created lazily
 * from soundEffectPrefab, one per AudioSourceChannel value before EOF, and UnloadUnusedAll
 * releases every tracked asset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
	/// <summary>
	/// RequireComponent makes Unity add an AudioListener and AudioSource to this GameObject; the
	/// SoundManager property also looks on this same object.
	/// </summary>
	[RequireComponent(typeof(AudioListener), typeof(AudioSource))]
	public class SoundService : SingletonComponent<SoundService>
	{
		/// <summary>
		/// Filled lazily by the SoundManager property; PlayVoice, PlayScenarioSE and PlaySystemSe
		/// read this field directly rather than the property.
		/// </summary>
		private SoundManager soundManager;

		/// <summary>
		/// Each value is an index into AudioPlayers: COMMON is 0, VOICE_01..12 are 1..12,
		/// EFFECT_01..06 are 13..18, and EOF (19) is the channel count rather than a playable
		/// channel.
		/// </summary>
		public enum AudioSourceChannel 
		{
			COMMON = 0,
			VOICE_01,
			VOICE_02,
			VOICE_03,
			VOICE_04,
			VOICE_05,
			VOICE_06,
			VOICE_07,
			VOICE_08,
			VOICE_09,
			VOICE_10,
			VOICE_11,
			VOICE_12,
			EFFECT_01,
			EFFECT_02,
			EFFECT_03,
			EFFECT_04,
			EFFECT_05,
			EFFECT_06,
			EOF
		};

		/// <summary>
		/// Set only after SoundManager.PlayBgm succeeds, so two Play calls for the same name before
		/// that load finishes both get queued.
		/// </summary>
		private string currentBgmName;
		/// <summary>
		/// Last key played in each category; a repeat of the same key stops the still-playing clip
		/// before restarting it. UnloadUnusedAll resets all three.
		/// </summary>
		private string prevVoiceKey;
		private string prevScenarioSEKey;
		private string prevSystemSEKey;

		/// <summary>
		/// Pending BGM request; empty means nothing is queued. Each Play call overwrites all three
		/// fields, so only the last request before the next Update survives.
		/// </summary>
		private string reserve_bgmName = string.Empty;
		private string reserve_pattern;
		private float reserve_fadeStart;

		[SerializeField]
		private GameObject soundEffectPrefab;

		/// <summary>
		/// Key-to-AudioClip tables. Each Load method replaces its table, so it holds only the keys
		/// of the latest load; AddLoadSystemSounds is the one path that adds to an existing table.
		/// </summary>
		private Hashtable systemSEAudioClipHash;
		private Hashtable scenarioSEAudioClipHash;
		private Hashtable voiceAudioClipHash;

		/// <summary>
		/// One soundEffectPrefab instance per channel, indexed by AudioSourceChannel; null until
		/// ResetAudioSource first runs.
		/// </summary>
		private GameObject[] AudioPlayers;
		private System.Random rnd = new System.Random();

		/// <summary>
		/// 読み込み済みカード立ち絵共通SE
		/// </summary>
		private List<string> loadedCardVoiceList = new List<string>();
		/// <summary>
		/// 読み込み済みシナリオ共通SE
		/// </summary>
		private List<string> loadedScenarioSEList = new List<string>();
		/// <summary>
		/// 読み込み済みシステム共通SE
		/// </summary>
		private List<string> loadedSystemSEList = new List<string>();

		class SystemSoundButtonInfo
		{
			public readonly int num;
			public readonly string name;
			public readonly string key;

			public SystemSoundButtonInfo(int num, string name, string key)
			{
				this.num = num;
				this.name = name;
				this.key = key;
			}
		}
		public class SystemSoundEffectsSetting :MonoBehaviour
		{
			public readonly int id;
			public SystemSoundEffectsSetting(int id, string name)
			{
				this.id = id;
				this.name = name;
			}
		}

		private enum SystemSoundEffectsMstTitles
		{
			id,
			name
		}
		private enum SystemSoundButtonMstTitles
		{
			ID,
			NAME,
			CODE
		}

		/// <summary>
		/// Maps the code key callers pass to PlaySystemSe_forCode (third argument) to the system SE
		/// key that is actually played (second argument).
		/// </summary>
		private readonly SystemSoundButtonInfo[] SoundButtons = new SystemSoundButtonInfo[]{
				new SystemSoundButtonInfo(1, "_10380002","BUTTON_OK"),
				new SystemSoundButtonInfo(2, "_10170001","BUTTON_CANCEL"),
				new SystemSoundButtonInfo(3, "_10170002","BUTTON_GACHA_SELECT"),
				new SystemSoundButtonInfo(4, "_10170003","BUTTON_GACHA_OK"),
		};

		/// <summary>
		/// Built from SoundButtons on the first GetSystemSoundButtonHash call.
		/// </summary>
		private Hashtable SystemAudioButtonHash = null;
		private SoundManager SoundManager
		{
			get
			{
				return soundManager ?? (soundManager = GetComponent<SoundManager>());
			}
		}

		#region BGM

		/// <summary>
		/// 再生するBGM再生したいとき用
		/// </summary>
		/// <param name="key"></param>
		/// <param name="pattern"></param>
		/// <param name="fadeStart"></param>
		public void Play(BgmKeys key, string pattern = "", float fadeStart = 0.0f)
		{
			// The enum value is zero-padded to three digits, e.g. 7 becomes "bgm_007"; values
			// above 999 keep all their digits.
			string bgmName = string.Format("bgm_{0:D3}", (int)key);
			Play(bgmName, pattern, fadeStart);
		}

		/// <summary>
		/// 流したいBGMが、今流しているBGMと違うとき用
		/// </summary>
		/// <param name="bgmName"></param>
		/// <param name="pattern"></param>
		/// <param name="fadeStart"></param>
		public void Play(string bgmName, string pattern = "", float fadeStart = 0.0f)
		{
			// A request for the BGM already recorded as current is dropped; otherwise it is queued
			// for Update.
			if(this.currentBgmName != bgmName)
			{
				reserve_bgmName = bgmName;
				reserve_pattern = pattern;
				reserve_fadeStart = fadeStart;
			}
		}

		/// <summary>
		/// Starts at most one queued BGM per frame; the reservation is cleared right after, so a
		/// Play made later queues the next one.
		/// </summary>
		void Update()
		{
			if(reserve_bgmName != string.Empty)
			{
				StartCoroutine(InnerPlay(reserve_bgmName,reserve_pattern,reserve_fadeStart));
				reserve_bgmName = string.Empty;
			}
		}

		private IEnumerator InnerPlay(string bgmName, string pattern = "", float fadeStart = 0.0f)
		{
			//BGM
			var filepath = SoundHelper.GetBgmPath(bgmName);
			var assetBundleService = AssetBundleService.Instance;
			yield return assetBundleService.LoadAssetAsync<AudioClip>(filepath, (bgm) =>
			{
				if (bgm != null)
				{
					SoundManager.RegisterBgm(bgmName, bgm);
					if(SoundManager.PlayBgm(bgmName, fadeStart))
					currentBgmName = bgmName;
				}
			}, BundleCacheLevel.MAX, true);
		}

		/// <summary>
		/// bgm stop
		/// </summary>
		/// <param name="pattern"></param>
		/// <param name="seconds">Fadeout sec</param>
		public void Stop(string pattern = "", float seconds = 1f)
		{
			SoundManager.StopBgm(pattern, seconds);
			// Clearing the current name lets a later Play of the same BGM be queued again.
			currentBgmName = string.Empty;

		}
		#endregion

		/// <summary>
		/// 全て読み込んだSEを空にする
		/// </summary>
		public void UnloadUnusedAll()
		{
			// Merges the three tracked path lists into one, clears them and the previous keys,
			// then unloads each path.
			var unloadList = new List<string>();

			prevVoiceKey = string.Empty;
			unloadList.AddRange(loadedCardVoiceList);
			loadedCardVoiceList.Clear();
			prevScenarioSEKey = string.Empty;
			unloadList.AddRange(loadedScenarioSEList);
			loadedScenarioSEList.Clear();
			prevSystemSEKey = string.Empty;
			unloadList.AddRange(loadedSystemSEList);
			loadedSystemSEList.Clear();

			// The predicate always returns true, so RemoveAll calls UnloadAsset once for every
			// path and leaves the list empty.
			unloadList.RemoveAll(i =>
				                {
					AssetBundleService.Instance.UnloadAsset(i, false);
					return true;
				                });

			SoundManager.UnloadUnusedAll();

		}

		/// <summary>
		/// 立ち絵から再生するAudio.memoを読み込み、AudioSourceにセットする
		/// </summary>
		/// <param name="keys">Keys.</param>
		public void InitializeVoices(string[] keys, string cardId)
		{
			// Channels are created only on first use; UpdateSettings then pushes the saved
			// switches and volumes into SoundManager before loading.
			if (AudioPlayers == null)
			{
				ResetAudioSource();
			}

			UpdateSettings();

			//ボイスの初期化処理
			if (keys != null)
			{
				// LoadVoices replaces voiceAudioClipHash, so only these keys remain playable
				// afterwards.
				LoadVoices(cardId, keys);
			}
		}

		/// <summary>
		/// システムから再生するAudio.memoを読み込み、AudioSourceにセットする
		/// </summary>
		/// <param name="keys">Keys.</param>
		public void InitializeSystemSounds(string[] keys)
		{
			if (AudioPlayers == null)
			{
				ResetAudioSource();
			}

			UpdateSettings();

			if (keys != null)
			{
				LoadSystemSounds(keys);

			}
	
		}

		/// <summary>
		/// シナリオから再生するAudio.memoを読み込み、AudioSourceにセットする
		/// </summary>
		/// <param name="keys">Keys.</param>
		public void InitializeScenarioSounds(string[] keys)
		{
			if (AudioPlayers == null)
			{
				ResetAudioSource();
			}

			UpdateSettings();

			if (keys != null)
			{
				LoadScenarioSounds(keys);

			}
		}

		/// <summary>
		/// シナリオ中に再生するAudio.memoを読み込み、AudioSourceにセットする
		/// </summary>
		/// <param name="keys">Keys.</param>
		public void AddLoadSe(params string[] keys)
		{
			if (AudioPlayers == null)
			{
				ResetAudioSource();
			}

			UpdateSettings();

			if (keys != null)
			{
				// The first call builds the table; later calls only add keys that are missing,
				// keeping earlier ones.
				if (systemSEAudioClipHash == null)
				{
					LoadSystemSounds(keys);
				}
				else
				{
					AddLoadSystemSounds(keys);
				}

			}
		}

		/// <summary>
		/// システムSEを再生する
		/// </summary>
		/// <param name="key">Key.</param>
		public void PlaySe(string key,  AudioSourceChannel channel = AudioSourceChannel.COMMON, System.Action SeCompEvent = null)
		{
			LoadAndPlaySystemSE(key, channel, SeCompEvent);
		}

		/// <summary>
		/// 指定したチャンネルのAudioSourceを止める。
		/// </summary>
		/// <param name="channel">Channel.</param>
		public void StopSe(AudioSourceChannel channel = AudioSourceChannel.COMMON)
		{
			if (AudioPlayers != null)
			{
				// Valid for channel values below EOF, which equals the array length.
				var player = AudioPlayers[(int)channel].GetComponent<SoundEffect>();
				player.Stop();
			}
		}

		/// <summary>
		/// システムSE機能
		/// </summary>
		/// <param name="keys">Keys.</param>
		private void LoadSystemSounds(string[] keys)
		{
			// Hashtable.Add throws ArgumentException if keys contains the same key twice.
			systemSEAudioClipHash = new Hashtable();
			for (int i = 0; i < keys.Length; i++)
			{
				var key = keys[i];
				var clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("SystemSE/{0}.wav", key));
				systemSEAudioClipHash.Add(key, clip);
			}
		}

		/// <summary>
		/// システムSE機能 追加ロード
		/// </summary>
		/// <param name="keys">Keys.</param>
		private void AddLoadSystemSounds(string[] keys)
		{
			if (systemSEAudioClipHash == null)
			{
				return;
			}

			for (int i = 0; i < keys.Length; i++)
			{
				var key = keys[i];
				// Skipping existing keys keeps Add from throwing on repeats.
				if (!systemSEAudioClipHash.ContainsKey(key))
				{
					var clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("SystemSE/{0}.wav", key));
					systemSEAudioClipHash.Add(key, clip);
				}
			}
		}

		/// <summary>
		/// シナリオSE機能
		/// </summary>
		/// <param name="keys">Keys.</param>
		private void LoadScenarioSounds(string[] keys)
		{
			scenarioSEAudioClipHash = new Hashtable();
			for (int i = 0; i < keys.Length; i++)
			{
				var key = keys[i];
				var clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("ScenarioSE/{0}.wav", key));
				scenarioSEAudioClipHash.Add(key, clip);
			}
		}

		private void LoadVoices(string cardId, string[] keys)
		{
			voiceAudioClipHash = new Hashtable();
			for (int i = 0; i < keys.Length; i++)
			{
				var key = keys[i];
				// For example cardId "1001" and key "_5" give "Voice/1001/_5.ogg".
				var clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("Voice/{0}/{1}.ogg", cardId, key));
				voiceAudioClipHash.Add(key, clip);
			}
		}

		private void ResetAudioSource()
		{
			// Destroys any existing channel objects before building a fresh set.
			if (AudioPlayers != null)
			{
				for (int i = 0; i < (int)AudioSourceChannel.EOF; i++)
				{
					Destroy(AudioPlayers[i]);
				}

				AudioPlayers = null;
			}

			AudioPlayers = new GameObject[(int)AudioSourceChannel.EOF];
			for (int i = 0; i < (int)AudioSourceChannel.EOF; i++)
			{
				string audioSourceChannelType = string.Empty;
				AudioPlayers[i] = Instantiate(soundEffectPrefab) as GameObject;
				AudioPlayers[i].transform.SetParent(transform.gameObject.transform);
				var audioSource = AudioPlayers[i].GetComponent<AudioSource>();
				// COMMON and EFFECT channels start at the SE volume, VOICE channels at the voice
				// volume; e.g. index 13 is named "AudioSourceChannel_13_SE".
				if (i == (int)AudioSourceChannel.COMMON)
				{
					InitializeSeMasterVolume(audioSource);
					audioSourceChannelType = "COMMON";
				}
				else if (i >= (int)AudioSourceChannel.EFFECT_01 && i <= (int)AudioSourceChannel.EFFECT_06)
				{
					InitializeSeMasterVolume(audioSource);
					audioSourceChannelType = "SE";
				}
				else if (i >= (int)AudioSourceChannel.VOICE_01 && i <= (int)AudioSourceChannel.VOICE_12)
				{
					InitializeVoiceMasterVolume(audioSource);
					audioSourceChannelType = "VOICE";
				}
				
				AudioPlayers[i].name = string.Format("AudioSourceChannel_{0:D2}_{1}", i, audioSourceChannelType);
			}
		}

		/// <summary>
		/// 表示流したい再生キー(key)をシステムシートから検索して指定して流す
		/// </summary>
		/// <param name="codekey">Key.</param>
		public void PlaySystemSe_forCode(string codekey, AudioSourceChannel channel = AudioSourceChannel.COMMON)
		{
			// Unknown code keys resolve to an empty name, which is still passed on to
			// LoadAndPlaySystemSE.
			LoadAndPlaySystemSE(	GetSystemSoundButtonHash(codekey), channel);
		}

		/// <summary>
		/// システムSEにマスターボリュームを掛け合わせて再生
		/// </summary>
		/// <param name="audioSource">Audio source.</param>
		private void InitializeSeMasterVolume(AudioSource audioSource)
		{
			// Clamps to the 0..1 range AudioSource.volume expects, e.g. 1.5 becomes 1 and -0.2
			// becomes 0.
			float effectVolume = SoundManager.getSeVolume();
			if (effectVolume <= 0)
			{
				effectVolume = 0;
			}

			if (effectVolume >= 1.0f)
			{
				effectVolume = 1;
			}

			audioSource.volume = effectVolume;
		}

		private void InitializeVoiceMasterVolume(AudioSource audioSource)
		{
			float voiceVolume = SoundManager.getVoiceVolume();
			if (voiceVolume <= 0)
			{
				voiceVolume = 0;
			}

			if (voiceVolume >= 1.0f)
			{
				voiceVolume = 1.0f;
			}

			audioSource.volume = voiceVolume;
		}

		private void InitializeSystemSoundButtonHash()
		{
			SystemAudioButtonHash = new Hashtable();

			for (int i = 0; i < SoundButtons.Length; i++)
			{
				SystemAudioButtonHash.Add(SoundButtons[i].key,SoundButtons[i].name);
			}
		}

		private string GetSystemSoundButtonHash(string codekey)
		{
			if (SystemAudioButtonHash == null)
			{
				InitializeSystemSoundButtonHash();
			}

			string wavname = string.Empty;
			if (SystemAudioButtonHash.ContainsKey(codekey))
			{
				wavname = SystemAudioButtonHash[codekey].ToString();
			}
			return wavname;
		}


		/// <summary>
		/// 立ち絵SEを再生
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="channel">Channel.</param>
		private void PlayVoice(string key, AudioSourceChannel channel = AudioSourceChannel.COMMON)
		{
			//初期化できていないなら読み込まない。
			if (voiceAudioClipHash == null || AudioPlayers == null)
			{
				return;
			}
			// The Hashtable indexer returns null for a missing key, so the null check below also
			// covers unknown keys.
			var clip = voiceAudioClipHash[key] as AudioClip;

			//存在しない音名を読み込もうとした
			if (clip == null)
			{
				return;
			}

			var player = AudioPlayers[(int)channel].GetComponent<SoundEffect>();

			//マスターボリューム
			var Effectvolume = soundManager.getVoiceVolume();

			player.setClip(clip);
			player.Play(clip,Effectvolume);
		}

		/// <summary>
		/// 各キーからマスターボリュームを取得
		/// </summary>
		public void UpdateSettings()
		{
			var save = SaveDataService.Instance;
			// One EnableSound flag drives all three switches, and only the value 1 enables them;
			// the unboxing casts require the saved values to be stored as int and float.
			var hasItem = (int)save.GetValue("EnableSound") == 1;

			SoundManager.setBgmSwitch(hasItem);
			SoundManager.setSeSwitch(hasItem);
			SoundManager.setVoiceSwitch(hasItem);

			SoundManager.setMasterVolumeBgm((float)save.GetValue("BgmVolume"));
			SoundManager.setMasterVolumeSe((float)save.GetValue("SeVolume"));
			SoundManager.setMasterVolumeVoice((float)save.GetValue("VoiceVolume "));
		}

		/// <summary>
		/// タイトルコールを流す
		/// </summary>
		public void LoadAndPlay_Voice(long cardId)
		{
			// Plays a fixed default key for the card.
			LoadAndPlay_Voice(cardId, 10010002L);
		}

		public void LoadAndPlay_Voice(long cardId, long key)
		{
			// A numeric key becomes an underscore-prefixed name, e.g. 123 gives "_123".
			LoadAndPlay_Voice(cardId, string.Format("_{0}", key));
		}

		public void LoadAndPlay_Voice(long cardId, long[] keys)
		{
			// Next(0, n) returns 0..n-1, so any entry can be picked; an empty array makes it
			// return 0 and keys[0] throws IndexOutOfRangeException.
			long key = keys[rnd.Next(0, keys.Length)];

			LoadAndPlay_Voice(cardId, key);
		}

		/// <summary>
		/// シナリオの行毎に流したい再生キー(key)を指定して流す
		/// </summary>
		/// <param name="key">Key.</param>
		public void LoadAndPlay_Voice(long cardId, string key)
		{
			StartCoroutine(this.InnerLoadAndPlayVoice(cardId, key));
		}

		private IEnumerator InnerLoadAndPlayVoice(long cardId, string key)
		{
			float voiceVolume = (float)SaveDataService.Instance.GetValue("VoiceVolume ");
			// Only an exact 0 skips playback.
			if (voiceVolume == 0)
			{
				//ボイスボリュームが0なので、再生する必要もない
				yield break;
			}

			//第一世代のカードを第二世代のIDに変換
			cardId = CardHelper.ConvertGeneration1(cardId);

			var cardIdString = cardId.ToString();
			string assetPath = string.Format("Voice/{0}/{1}.ogg", cardIdString, key);
			//まだこの音声をプレイしたことがない（ロードしていない）のであれば
			if (!loadedCardVoiceList.Contains(assetPath))
			{
				//読み込んで、リストに入れておく
				yield return AssetBundleService.Instance.LoadAssetAsync<AudioClip>(assetPath);
				// The path is recorded only after the load completes, so two overlapping first
				// requests for it each start a load.
				loadedCardVoiceList.Add(assetPath);
			}

			// Rebuilds voiceAudioClipHash with just this key and creates the channels if needed,
			// so AudioPlayers is set below.
			InitializeVoices(new []{ key }, cardIdString);

			//前の音声と同じ音声を連続再生（前の音声と同じキーだが、シチュエーションによって読み込むファイルが変わるため）しているなら、停止する
			if (AudioPlayers[(int)AudioSourceChannel.VOICE_01].GetComponent<AudioSource>().isPlaying && prevVoiceKey == key)
			{
				AudioPlayers[(int)AudioSourceChannel.VOICE_01].GetComponent<AudioSource>().Stop();
			}

			PlayVoice(key, AudioSourceChannel.VOICE_01);

			prevVoiceKey = key;
		}

		/// <summary>
		/// 終了したかどうか取った瞬間を判定
		/// </summary>
		/// <returns></returns>
		public bool IsFinishPlayingSoundEffect(AudioSourceChannel channel = AudioSourceChannel.VOICE_01)
		{
			// Reports finished when channels don't exist, the channel is outside the array, or its
			// AudioSource is not playing.
			if (AudioPlayers == null || AudioPlayers.Length <= (int)channel || !AudioPlayers[(int)channel].GetComponent<AudioSource>().isPlaying)
			{
				return true;
			}
			return false;
		}

		public IEnumerator WaitFinishPlayingSoundEffect(AudioSourceChannel channel = AudioSourceChannel.VOICE_01)
		{
			//ローディング中
			ModalService.Instance.OpenLoadingLight();

			// Waits frame by frame with the loading overlay shown until playback ends or the left
			// mouse button is pressed.
			while (!IsFinishPlayingSoundEffect(channel) && !Input.GetMouseButtonDown(0))
			{
				yield return null;
			}

			ModalService.Instance.CloseLoadingLight();
		}

		/// <summary>
		/// 指定したチャンネルのAudioSourceを止める。
		/// </summary>
		/// <param name="channel">Channel.</param>
		public void StopVoice(AudioSourceChannel channel = AudioSourceChannel.VOICE_01)
		{
			// GetAudioPlayer returns null when channels are missing, the index is past the end, or
			// the object has been destroyed.
			var player = GetAudioPlayer((int)channel);
			if (player == null)
			{
				return;
			}
			
			if ((player.clip != null) && player.isPlaying)
			{
				player.Stop();
			}
		}

		/// <summary>
		/// 指定したチャンネルのAudioSourceを止める。
		/// </summary>
		/// <param name="channel">Channel.</param>
		public void StopSound(AudioSourceChannel channel = AudioSourceChannel.VOICE_01)
		{
			var player = GetAudioPlayer((int)channel);
			if(player == null)
			{
				return;
			}

			if ((player.clip != null) && player.isPlaying)
			{
				player.Stop();
			}
		}

		private AudioSource GetAudioPlayer(int index)
		{
			if(AudioPlayers == null)
			{
				return null;
			}

			// Unity's overloaded == treats a destroyed GameObject as null, so destroyed slots also
			// return null.
			var player = index < AudioPlayers.Length ? AudioPlayers [index] : null;
			if(player == null)
			{
				return null;
			}
			return player.GetComponent<AudioSource>();
		}

		/// <summary>
		/// シナリオの行毎に流したい再生キー(key)を指定して流す
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="channel">Channel.</param>
		public void LoadAndPlay_ScenarioSE(string key, AudioSourceChannel channel = AudioSourceChannel.COMMON)
		{
			StartCoroutine(this.InnerLoadAndPlayScenarioSE(key));
		}

		private IEnumerator InnerLoadAndPlayScenarioSE(string key)
		{
			// Scenario SE playback goes to VOICE_02 regardless of the channel passed to
			// LoadAndPlay_ScenarioSE.
			AudioSourceChannel channel = AudioSourceChannel.VOICE_02;
			string assetPath = string.Format("ScenarioSE/{0}.wav", key);
			//まだこの音声をプレイしたことがない（ロードしていない）のであれば
			if (!loadedScenarioSEList.Contains(assetPath))
			{
				//読み込んで、リストに入れておく
				yield return AssetBundleService.Instance.LoadAssetAsync<AudioClip>(assetPath);
				loadedScenarioSEList.Add(assetPath);
			}

			// Replaces scenarioSEAudioClipHash with just this key, creating channels if needed.
			InitializeScenarioSounds(new []{ key });

			//前の音声と同じ音声を連続再生（前の音声と同じキーだが、シチュエーションによって読み込むファイルが変わるため）しているなら、停止する
			if (!IsFinishPlayingSoundEffect(channel) && prevScenarioSEKey == key)
			{
				AudioPlayers[(int)channel].GetComponent<AudioSource>().Stop();
			}

			PlayScenarioSE(key, channel);

			prevScenarioSEKey = key;
		}

		private void PlayScenarioSE(string key, AudioSourceChannel channel = AudioSourceChannel.VOICE_02)
		{
			if (scenarioSEAudioClipHash != null && AudioPlayers != null)
			{
				// A missing key yields a null clip, which is still handed to the player.
				var clip = scenarioSEAudioClipHash[key] as AudioClip;

				//AudioSourceに設定されているマスターボリュームを無視して、SEのマスターボリューム採用に揃える
				var effectVolume = soundManager.getSeVolume();
				var SePlayer = AudioPlayers[(int)channel].GetComponent<SoundEffect>();
				SePlayer.setClip(clip);
				SePlayer.Play(clip, effectVolume);
			}
		}

		/// <summary>
		/// 表示流したい再生キー(key)を指定して流す
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="channel">Channel.</param>
		public void LoadAndPlaySystemSE(string key, AudioSourceChannel channel = AudioSourceChannel.COMMON, System.Action onCompleteSE = null)
		{
			StartCoroutine(this.InnerLoadAndPlaySystemSE(key, channel, onCompleteSE));
		}

		private IEnumerator InnerLoadAndPlaySystemSE(string key, AudioSourceChannel channel, System.Action onCompleteSE = null)
		{
			// Same load-once, rebuild, stop-repeat, play sequence as the voice and scenario paths,
			// on the caller's channel.
			string assetPath = string.Format("SystemSE/{0}.wav", key);
			//まだこの音声をプレイしたことがない（ロードしていない）のであれば
			if (!loadedSystemSEList.Contains(assetPath))
			{
				//読み込んで、リストに入れておく
				yield return AssetBundleService.Instance.LoadAssetAsync<AudioClip>(assetPath);
				loadedSystemSEList.Add(assetPath);
			}

			// Replaces systemSEAudioClipHash with this single key, discarding keys added through
			// AddLoadSe.
			InitializeSystemSounds(new []{ key });

			//前の音声と同じ音声を連続再生（前の音声と同じキーだが、シチュエーションによって読み込むファイルが変わるため）しているなら、停止する
			//再生中のSEをクリックしていく限り、ループするクリック音は永久に再生され続けるが、許容する。SEは再生し続ける方向で。
			if (!IsFinishPlayingSoundEffect(channel) && prevSystemSEKey == key)
			{
				AudioPlayers[(int)channel].GetComponent<AudioSource>().Stop();
			}

			PlaySystemSe(key, channel, onCompleteSE);

			prevSystemSEKey = key;
		}

		private void PlaySystemSe(string key, AudioSourceChannel channel, System.Action onCompleteSE = null)
		{
			//初期化できていないなら読み込まない。
			if (systemSEAudioClipHash != null && AudioPlayers != null)
			{
				// onCompleteSE is forwarded to SoundEffect.Play, which decides when it runs.
				var effectVolume = soundManager.getSeVolume();
				var clip = systemSEAudioClipHash[key] as AudioClip;

				var SePlayer = AudioPlayers[(int)channel].GetComponent<SoundEffect>();
				SePlayer.setClip(clip);
				SePlayer.Play(clip, effectVolume, onCompleteSE);
			}
		}
	}
}
