/*
 * Plays looping background music on one AudioSource, keeping clips registered by key and loop
 * points stored per track. RegisterBgm stores clips. PlayBgm looks one up, resets the volume and
 * calls setLoopSetting, which reads the start, turning and goto sample positions from the built-in
 * table or from a JSON asset. It then starts either PlayLoop or PlayLoopFadeIn, and PlayLoopFadeIn
 * hands over to PlayLoop once the volume has risen. PlayLoop polls every frame and seeks back to
 * the goto point whenever playback passes the turning point. The flag isBgmLoopPlay is shared by
 * both coroutines and LoopPlayBreak, and StopBgm or a fade-out stops those coroutines along with
 * the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
	public class SoundManager : MonoBehaviour
	{
		private const float DEFAULT_SAMPLE_RATE = 48000;
		private const float SAMPLE_RATE = 44100.0f;
		/// <summary>
		/// Pairs a registered clip with its key by renaming the clip itself to the key, so PlayBgm,
		/// setLoopSetting and UnloadUnusedAll can all match on clip.name.
		/// </summary>
		private class SoundInfo
		{
			public AudioClip clip;
			
			public SoundInfo(string _name, AudioClip _clip)
			{
				clip = _clip;
				clip.name = _name;
			}
		}
		/// <summary>
		/// Registered BGM entries; RegisterBgm creates this list on first use, so it stays null
		/// until the first registration.
		/// </summary>
		private List<SoundInfo> _bgminfoList;
		/// <summary>
		/// BGM、SE、VOICEの各ボリュームに適用される値.
		/// 0から1の値で指定する.
		/// </summary>
		public float masterVolume_BGM = 1.0f;
		public float masterVolume_SE = 1.0f;				// SEのボリューム
		public float masterVolume_VOICE = 1.0f;				// Voiceのボリューム

		/// <summary>
		/// When a switch is off, the stored master volume is kept, but the BGM source is set to 0
		/// and the SE and voice getters report 0.
		/// </summary>
		private bool isBgmOn = true;
		private bool isSeOn = true;
		private bool isVoiceOn = true;
	
		/// <summary> BGMループ設定マスタの項目 </summary>
		private enum BGMLoopSettingMstTitles
		{
			ID = 0,
			NAME,
			START,
			GOTO,
			TURNING,
		}
		public class BGMSettings : MonoBehaviour
		{
			public int ID;
			public string NAME;
			public int START;
			public int GOTO;
			public int TURNING;

			public BGMSettings(int _ID, string _NAME, int _START, int _GOTO, int _TURNING)
			{
				ID = _ID;
				NAME = _NAME;
				START = _START;
				GOTO = _GOTO;
				TURNING = _TURNING;
			}
		}
		/// <summary>
		/// Built-in loop points in samples, keyed by clip name: START is where playback begins,
		/// TURNING is the position that triggers a jump and GOTO is where the jump lands.
		/// setLoopSetting falls back to a JSON asset for names not listed here.
		/// </summary>
		private readonly BGMSettings[] BGMSettingList = 
		{
			new BGMSettings(0, "bgm_001", 0, 109486, 6004656),
			new BGMSettings(1, "bgm_002", 0, 1129873, 6409871),
			new BGMSettings(2, "bgm_003", 0, 548214, 6020214),
			new BGMSettings(3, "bgm_004", 0, 417007, 6989314),
			new BGMSettings(4, "bgm_005", 0, 1690502, 7400114),
			new BGMSettings(5, "bgm_006", 0, 68095, 5535033),
			new BGMSettings(6, "bgm_007", 0, 340228, 6640902),
			new BGMSettings(7, "bgm_008", 0, 146176, 7264666),
			new BGMSettings(8, "bgm_009", 0, 83840, 6336472),
			new BGMSettings(9, "bgm_010", 0, 507685, 6984549),
			new BGMSettings(10, "bgm_011", 0, 157473, 6939622),
			new BGMSettings(11, "bgm_012", 0, 695837, 5767141),
			new BGMSettings(12, "bgm_013", 0, 595564, 6355564),
			new BGMSettings(13, "bgm_014", 0, 2839, 6335015),
			new BGMSettings(14, "bgm_015", 0, 0, 5530067),
			new BGMSettings(15, "bgm_016", 0, 0, 6144001),
		};
		private BGMSettings[] bgmLoopMst;
		/// <summary>
		/// Sample positions read by PlayLoop, already shortened by the adjustment in
		/// setLoopSetting; reaching the turn point seeks to the goto point.
		/// </summary>
		private int bgmLoopTurnPoint_SR;
		private int bgmLoopGotoPoint_SR;
		/// <summary>
		/// The turn and goto positions in seconds, converted at DEFAULT_SAMPLE_RATE and used only
		/// to size that adjustment.
		/// </summary>
		private float bgmLoopTurnTime;
		private float bgmLoopGotoTime;
		/// <summary> ループ再生中フラグ </summary>
		private bool isBgmLoopPlay = false;

	
		/// <summary>BGMのAudioSource</summary>
		public AudioSource BgmSource;
		/// <summary>全ての音声絞り込み用key=登録キー、value=AudioClip登録ID</summary>
		private static Dictionary<string,int> alv;

		
		private bool isBgmLoopSetting = false;	// BGMLoop関連の設定周りは読み込み済みか否か


		#region 共通設定メソッド（ボリューム系・スイッチ系、その他）
		/// <summary>
		/// Startで生成時に一つだけ呼ばれる.
		/// 主にAudioSourceの初期化処理を行う.
		/// </summary>
		void Start()
		{		
			// An EnableSound value of 0 switches BGM, SE and voice off together before any volume
			// is applied; any other value leaves all three on.
			int _enableSound = (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableSound");
			if (_enableSound == 0)
			{
				isBgmOn   = false;
				isSeOn    = false;
				isVoiceOn = false;
			}

			if(isBgmLoopSetting == false)
			{
				BGMLoopSetting();
			}

			// ボリューム調整
			LoadMasterBGMVolume();
		} //Start()



		/// <summary>
		/// 保存しているマスターボリュームを読み込む.
		/// </summary>
		private void LoadMasterBGMVolume()
		{
			// The saved value goes through setMasterVolumeBgm, so it is clamped to 0–1 and applied
			// to BgmSource only when BGM is on.
			float _masterVolumeBgm = (float)SingletonComponent<SaveDataService>.Instance.GetValue("BgmVolume");
			float volume = _masterVolumeBgm;
			// マスターボリューム設定
			setMasterVolumeBgm(volume);
		}

		/// <summary>
		/// BGMのマスターボリュームを設定する.
		/// </summary>
		/// <param name="_vol">Volume.</param>
		public void setMasterVolumeBgm(float _vol)
		{
			// Clamps the value into 0–1: 1.5 becomes 1 and -0.2 becomes 0.
			if(_vol <= 0) { _vol = 0f; }
			if(_vol >= 1) { _vol = 1f; }

			masterVolume_BGM = _vol;
			// While BGM is switched off the value is only remembered; setBgmSwitch(true) or the
			// next PlayBgm applies it to the source.
			if(isBgmOn && BgmSource != null) { BgmSource.volume = masterVolume_BGM; }
		}

		/// <summary>
		/// SEのマスターボリュームを設定する.
		/// </summary>
		/// <param name="_vol">Volume.</param>
		public void setMasterVolumeSe(float _vol)
		{
			if(_vol <= 0) { _vol = 0f; }
			if(_vol >= 1) { _vol = 1f; }

			masterVolume_SE = _vol;
			if(isSeOn){ }
		}

		/// <summary>
		/// Voiceのマスターボリュームを設定する.
		/// </summary>
		/// <param name="_vol">Volume.</param>
		public void setMasterVolumeVoice(float _vol)
		{
			if(_vol <= 0.0f) { _vol = 0.0f; }
			if(_vol >= 1.0f) { _vol = 1.0f; }

			masterVolume_VOICE = _vol;
			if(isVoiceOn){ }
		}

		/// <summary> BGM再生のオン・オフ </summary>
		/// <param name="isBgmOn">If set to <c>true</c> then bgm on.</param>
		public void setBgmSwitch(bool _isBgmOn)
		{
			// bool状態が同じであれば処理しない
			if (isBgmOn == _isBgmOn)
			{
				// An unchanged state returns here, so the source volume is left as it is.
				return;
			}

			isBgmOn = _isBgmOn;
			if(!isBgmOn)		// オフ
			{
				// BGM is muted through the volume rather than stopped, so the playback position
				// and the loop coroutine keep running.
				BgmSource.volume = 0.0f;
			}
			else				// オン
			{
				BgmSource.volume = masterVolume_BGM;
			}
		}

		/// <summary> SE再生のオン・オフ </summary>
		/// <param name="isSeOn">If set to <c>true</c> then se on.</param>
		public void setSeSwitch(bool isSeOn)
		{
			// bool状態が同じであれば処理しない
			if(this.isSeOn == isSeOn)
			{
				return;
			}

			this.isSeOn = isSeOn;
			if(!this.isSeOn)		// オフ
			{
			}
			else				// オン
			{
			}
		}

		/// <summary> Voice再生のオン・オフ </summary>
		/// <param name="isVoiceOn">If set to <c>true</c> then voice on.</param>
		public void setVoiceSwitch(bool isVoiceOn)
		{
			// bool状態が同じであれば処理しない
			if(this.isVoiceOn == isVoiceOn)
			{
				return;
			}

			this.isVoiceOn = isVoiceOn;
			if(!this.isVoiceOn)		// オフ
			{
			}
			else				// オン
			{
			}
		}
		#endregion



		#region ツール系ゲッター類
		/// <summary>
		/// グループSEプレイヤー初期化用.
		/// </summary>
		/// <returns>The se volume.</returns>
		public float getSeVolume()
		{
			float data = 0.0f;
			// Returns 0 while SE is off, otherwise the master SE volume, for callers that set up
			// their own players.
			if(isSeOn)
			{
				data = masterVolume_SE;
			}
			else
			{
				data = 0.0f;
			}
			
			return data;
		}

		/// <summary>
		/// グループVoicePlayer初期化用.
		/// </summary>
		/// <returns>The voice volume.</returns>
		public float getVoiceVolume()
		{
			float data = 0.0f;
			if(isVoiceOn)
			{
				data = masterVolume_VOICE;
			}
			else
			{
				data = 0.0f;
			}
			
			return data;
		}
		#endregion ツール系ゲッター類



		#region BGMループ用メソッド群

		/// <summary>
		/// BGMLoopの設定情報を読み込む.
		/// </summary>
		private void BGMLoopSetting()
		{
			// Runs once; later calls return at once, leaving bgmLoopMst pointing at
			// BGMSettingList.
			if(isBgmLoopSetting) { return; }

			bgmLoopMst = BGMSettingList;
			
			isBgmLoopSetting = true;
		} //BGMLoopSetting()



		/// <summary>
		/// BGMのAudioClipを登録する.
		/// </summary>
		/// <param name="_key">Key.</param>
		/// <param name="_clip">Clip.</param>
		public void RegisterBgm(string _key, AudioClip _clip)
		{
			if(_bgminfoList == null)
			{
				_bgminfoList = new List<SoundInfo>();
			}
			
			// A key that is already registered is ignored, so the first clip registered under a
			// key is the one kept.
			if(!_bgminfoList.Exists( (SoundInfo i)=> {return i.clip.name == _key;}))
			{
				SoundInfo _info = new SoundInfo(_key, _clip);
				_bgminfoList.Add(_info);
			}
		} //RegisterBgm()


		/// <summary>
		/// BGMをループ再生させる.<br />
		/// _fadeinStartPoint を指定すると、フェードインしながらループ再生を開始させる. <br />
		/// _fadeinStartPoint の初期値は「0」で、必ず「0～1」の数値で指定する. <br />
		/// 0～0.999 を指定すれば、その数値からフェードインしたループ再生を開始させる. <br />
		/// 1 を指定すれば、基となるループ再生情報で指定されている任意の時間からループ再生を開始させる.
		/// </summary>
		/// <returns> <c>true</c>, if bgm was played, <c>false</c> otherwise.</returns>
		/// <param name="_key"> AudioClip登録の際に使用したキー文字列 </param>
		/// <param name="_fadeinStartPoint"> フェードイン開始ポイント.</param>
		public bool PlayBgm(string _key, float _fadeinStartPoint = 0)
		{
			// Matching on clip.name works because SoundInfo renamed each clip to its key; an
			// unregistered key returns false, as does a missing BgmSource below.
			SoundInfo _info = _bgminfoList.Find( x=> x.clip != null && x.clip.name == _key);
			if(_info == null) { return false; }
			
			if(BgmSource != null)
			{
				// Stops any running fade-out or fade-in first, so neither can later overwrite the
				// volume or stop the new track.
				StopCoroutine("FadeOut");
				StopCoroutine("PlayLoopFadeIn");
				
				// AudioSource初期化
				if(isBgmOn)
				{
					BgmSource.volume = masterVolume_BGM;
				}
				else
				{
					BgmSource.volume = 0.0f;
				}
				BgmSource.loop = true;
				BgmSource.clip = _info.clip;
				// Must come after the clip is assigned, because setLoopSetting reads
				// BgmSource.clip.name and sets timeSamples on the new clip.
				setLoopSetting();

				// Any positive value takes the fade-in route; 0 or less plays at once from START,
				// at the volume set above.
				if(_fadeinStartPoint > 0)
				{
					isBgmLoopPlay = false;
					PlayLoopFadeInInit(_fadeinStartPoint);
				}
				else
				{
					isBgmLoopPlay = false;
					PlayLoopInit();
				}
				
				return true;

			}	
			return false;

		} //PlayBgm()



		/// <summary>
		/// ループ再生を停止する.<br />
		/// 再生中のBGMをそのままワンショット再生する.
		/// </summary>
		public void LoopPlayBreak()
		{
			if(isBgmLoopPlay)
			{
				isBgmLoopPlay = false;
				// Clearing the flag makes PlayLoop exit on its next frame, and loop set to false
				// lets the track run to its end and stop instead of wrapping.
				BgmSource.loop = false;
			}

		} //LoopPlayBreak()



		/// <summary>
		/// ループ再生時の再生情報を設定する.
		/// </summary>
		private void setLoopSetting()
		{
			bool _isSetting = false;
			
			// Looks the current clip up by name in the built-in table first; START is written
			// straight to the source as the play position.
			foreach(BGMSettings _info in bgmLoopMst)
			{
				if(BgmSource.clip.name == _info.NAME)
				{
					BgmSource.timeSamples = _info.START;
					bgmLoopTurnPoint_SR   = _info.TURNING;
					bgmLoopGotoPoint_SR   = _info.GOTO;
					_isSetting = true;
					break;
				}				
			}

			if(!_isSetting)
			{
				// Names missing from the table are searched for in the setting array of this JSON
				// asset, whose entries carry name, start, turning and goto.
				string _filePath = "Common/Etc/BgmSetting.json";
				TextAsset _file = SingletonComponent<AssetBundleService>.Instance.LoadAsset<TextAsset>(_filePath, BundleCacheLevel.MIN, false);
				string _data = _file.text;
				JsonObject _jsonRoot = Json.Deserialize (_data);
				JsonCollection _jsonDatas = (JsonCollection)_jsonRoot["setting"];
				for(int i = 0; i < _jsonDatas.Count; i++)
				{
					if(BgmSource.clip.name == (string)_jsonDatas[i]["name"])
					{
						BgmSource.timeSamples = (int)_jsonDatas[i]["start"];
						bgmLoopTurnPoint_SR   = (int)_jsonDatas[i]["turning"];
						bgmLoopGotoPoint_SR   = (int)_jsonDatas[i]["goto"];
						break;
					}
				}
			}

			bgmLoopTurnTime = (float)bgmLoopTurnPoint_SR / DEFAULT_SAMPLE_RATE;
			bgmLoopGotoTime = (float)bgmLoopGotoPoint_SR / DEFAULT_SAMPLE_RATE;

			// Both points are moved earlier by 3900 samples per second of position at
			// DEFAULT_SAMPLE_RATE. For example, a turning point of 480000 is 10 s, so 39000 is
			// subtracted and the result is 441000.
			bgmLoopTurnPoint_SR = bgmLoopTurnPoint_SR - Mathf.CeilToInt((3900 * bgmLoopTurnTime));
			bgmLoopGotoPoint_SR = bgmLoopGotoPoint_SR - Mathf.CeilToInt((3900 * bgmLoopGotoTime));
		} //setLoopSetting()



		/// <summary>
		/// ループ再生の初期化処理.
		/// </summary>
		private void PlayLoopInit()
		{
			// Play is called only when the source is not already playing, so a source already
			// started by the fade-in keeps its position.
			if(!BgmSource.isPlaying)
			{
				BgmSource.Play();
			}

			// Stopping by name before starting keeps a single PlayLoop running.
			StopCoroutine("PlayLoop");
			StartCoroutine("PlayLoop");
		}
		private IEnumerator PlayLoop()
		{
			isBgmLoopPlay = true;
			while(isBgmLoopPlay)
			{
				// A position of 0 is skipped, so a source that has not advanced yet is not
				// compared; otherwise reaching the turn point seeks back to the goto point.
				if(BgmSource.timeSamples > 0)
				{
					if(BgmSource.timeSamples >= bgmLoopTurnPoint_SR)
					{
						BgmSource.timeSamples = bgmLoopGotoPoint_SR;
					}
				}
				yield return null;
			}
			yield break;
		} //PlayLoop()



		/// <summary>
		/// フェードイン付きループ再生の初期化処理.
		/// </summary>
		/// <param name="startPosition">Start position.</param>
		private void PlayLoopFadeInInit(float startPosition)
		{
			// A value of 1 or more skips the fade and starts normal loop play from the table's
			// START; a fraction starts that far into the clip instead.
			if(startPosition >= 1.0f)
			{
				PlayLoopInit();
				return;
			}
			else if(startPosition <= 0.0f)
			{
				startPosition = 0.0f;
			}

			BgmSource.volume = 0.0f;
			if(!BgmSource.isPlaying)
			{
				BgmSource.Play();
			}
			if(startPosition > 0.0f)
			{
				// The start sample is the fraction of the clip length, rounded up: 0.5 of a
				// 1,000,000-sample clip gives 500000, replacing the START set by setLoopSetting.
				BgmSource.timeSamples = Mathf.CeilToInt(BgmSource.clip.samples * startPosition); 
			}
			else
			{
				BgmSource.timeSamples = 0; 
			}

			StopCoroutine("PlayLoopFadeIn");
			StartCoroutine("PlayLoopFadeIn");
			
		}
		private IEnumerator PlayLoopFadeIn()
		{
			isBgmLoopPlay = true;
			float vol = 0.0f;
			float fadeIntime = 3.0f;
			while(isBgmLoopPlay)
			{
				// Each frame the volume rises by one third of fixedDeltaTime. With a
				// fixedDeltaTime of 0.02 that is about 0.0067 per frame, so a master volume of 1
				// is reached after 150 frames.
				vol += (1.0f / fadeIntime) * Time.fixedDeltaTime;
				if(vol >= masterVolume_BGM)
				{
					isBgmLoopPlay = false;
				}
				// With BGM off the ramp still runs, but the source volume stays at 0.
				if(isBgmOn)
				{
					BgmSource.volume = vol;
				}
				yield return null;
			}
			PlayLoopFadeInFinalize();
			yield break;
		} //PlayLoopFadeIn()

		private void PlayLoopFadeInFinalize()
		{
			StopCoroutine("PlayLoopFadeIn");
			// Starts the looping check once the fade-in ends; the source is already playing, so it
			// continues from its current position.
			PlayLoopInit();
		}
		#endregion BGMLoopメソッド類



		/// <summary>
		/// BGM再生を停止する.<br />
		/// pattern に "fade" を指定し seconds が1以上の場合は、フェードアウトしてから停止する.
		/// </summary>
		/// <param name="pattern"> Pattern. </param>
		/// <param name="seconds"> Seconds. </param>
		public void StopBgm(string pattern, float seconds)
		{
			// Nothing happens if no clip was ever assigned to the source.
			if(BgmSource.clip == null) { return; }

			switch (pattern) {
	        case "fade":
	          // Only the pattern "fade" with at least one second fades out; shorter fades and
	          // every other pattern stop at once.
	          if (seconds >= 1.0f) {
	            FadeOutInit(seconds);
	          } else {
	            BgmSourceStop();
	          }

	          break;
	        default:
	          BgmSourceStop();
	          break;
   			}	
		} //StopBgm()



		/// <summary>
		/// ループ再生処理を停止し、BGMを停止させる.
		/// </summary>
		private void BgmSourceStop()
		{
			// Both loop coroutines are stopped first, so neither seeks or changes the volume on a
			// stopped source.
			StopCoroutine("PlayLoop");
			StopCoroutine("PlayLoopFadeIn");
			BgmSource.Stop();
		}


		/// <summary>
		/// フェードアウト処理の初期化.
		/// </summary>
		/// <param name="seconds">Seconds.</param>
		private void FadeOutInit(float seconds)
		{
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut", seconds);
		} 
		private IEnumerator FadeOut(float seconds)
		{
			bool isFadeOut = true;
			// Fades from the current volume. Starting at 1 with seconds set to 2 and a
			// fixedDeltaTime of 0.02, the volume drops 0.01 per frame and reaches 0 after 100
			// frames.
			float vol = BgmSource.volume;
			while (isFadeOut)
			{
				vol -= (1f / seconds) * Time.fixedDeltaTime;
				if(vol <= 0)
				{
					vol = 0.0f;
					isFadeOut = false;
				}
				
				if(isBgmOn)
				{
					BgmSource.volume = vol;
				}
				yield return null;
			}

			// After the volume reaches 0, the source is stopped through BgmSourceStop, which also
			// ends both loop coroutines.
			FadeOutFinish();
			yield break;
		}
		
		
		/// <summary> フェードアウト処理の終了処理 </summary>
		private void FadeOutFinish()
		{
			StopCoroutine("FadeOut");
			BgmSourceStop();
		}

		/// <summary>
		/// 登録しているBGMを削除する. 再生中でないものを対象とする.<br />
		/// 登録リストから外し、該当するアセットをアンロードする.<br />
		/// メモリに少しでも余裕が欲しい時に推奨.
		/// </summary>
		public void UnloadUnusedAll()
		{
			if(_bgminfoList == null)
				return ;

			AssetBundleService assetService = SingletonComponent<AssetBundleService>.Instance;
			
			// Selects every entry except the one whose name matches the clip now on BgmSource;
			// with no source or no clip, all entries are selected.
			List<SoundInfo> _delList = _bgminfoList.FindAll(i=> BgmSource == null || BgmSource.clip == null || i.clip.name != BgmSource.clip.name);
			// Removing from _bgminfoList inside this loop is allowed because the loop runs over
			// the separate list that FindAll returned. Each asset is unloaded at the path
			// SoundHelper.GetBgmPath gives for its name.
			_delList.ForEach(i=> 
			          {
						_bgminfoList.Remove(i);
						assetService.UnloadAsset(SoundHelper.GetBgmPath(i.clip.name), true);   // remove audio cache
			          });
		}
	}
}
