/*
 * Loads battle assets through the asset bundle service and plays sound effects and voices on
 * pooled SoundEffect players. LoadSkillLwfs and LoadVoices read the "units" array of a battle JSON
 * and preload one or more bundles per unit, so later playback can find them. LoadAndPlaySound and
 * LoadAndPlayVoice first pass the sound setting and the key through ValidateKey, then load a clip
 * synchronously and hand it to a player that GetPlayer fetches or creates. Players are kept in a
 * dictionary by key and parented under this component, so each distinct key gets one SoundEffect
 * that later calls reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Battle
{
	public class BattleResourceLoader : MonoBehaviour
	{
		public BattleUnitBoard unitPrefab;
		public SoundEffect soundPrefeb;
		public GameObject subBoardPrefab;

		/// <summary>
		/// Pool of players keyed by sound key, or by card ID followed by key for voices; GetPlayer
		/// adds entries and nothing here removes them.
		/// </summary>
		private Dictionary<string, SoundEffect> list = new Dictionary<string, SoundEffect>();

		public System.Collections.IEnumerator LoadSkillLwfs(JsonDictionary battleJson)
		{
			AssetBundleService assetService = AssetBundleService.Instance;
			using(CoroutineUnifier unifier = new CoroutineUnifier(assetService))
			{
				JsonCollection units = (JsonCollection)battleJson["units"];
				foreach(JsonDictionary unit in units)
				{
					JsonObject skillId = unit["skill_id"];
					// A unit whose skill_id is not a primitive value, such as an object or array,
					// starts no skill load.
					if(skillId.IsPrimitive)
					{
						string skillId_str = skillId.ToString();
						unifier.Add(assetService.LoadAssetBundleAsyncCoroutine(PathHelper.Combine(new string[]{"SkillLwf", skillId_str})));
						// ブルームライフの特別対応。本当は提供元が修正するべき。
						if(skillId_str == "30030001" || skillId_str == "30030002")
						{
							// Loading either of these two IDs also queues the other, so both
							// bundles are present whichever one the unit has.
							skillId_str = skillId_str == "30030001" ? "30030002" : "30030001";
							unifier.Add(assetService.LoadAssetBundleAsyncCoroutine(PathHelper.Combine(new string[]{"SkillLwf", skillId_str})));
						}
					}
				}
				// Waits until every load added to the unifier has completed, before the using
				// block disposes it.
				yield return unifier.Wait();
			}
		}

		public System.Collections.IEnumerator LoadSkillLwf(long skillId)
		{
			yield return AssetBundleService.Instance.LoadAssetBundleAsync(PathHelper.Combine(new string[]{"SkillLwf", skillId.ToString()}));
		}

		public System.Collections.IEnumerator LoadVoices(JsonDictionary battleJson)
		{
			JsonCollection units = (JsonCollection)battleJson["units"];
			List<Coroutine> coroutines = new List<Coroutine>();
			// All voice loads are started before any is awaited, so they run concurrently; the
			// second loop then waits for each in turn.
			foreach(JsonDictionary unit in units)
			{
				long cardId = CardHelper.ConvertGeneration1((long)unit["card_id"]);
				coroutines.Add(AssetBundleService.Instance.LoadAssetBundleAsync(string.Format("Voice/{0}", cardId)));
			}
			foreach(Coroutine coroutine in coroutines)
			{
				yield return coroutine;
			}
		}

		/// <summary>
		/// サウンドをロードしてその場で再生する。何かしらの問題があっても止まらないように。
		/// </summary>
		/// <param name="key"></param>
		public void LoadAndPlaySound(string key)
		{
			if(!ValidateKey(key))
			{
				return;
			}
			AudioClip clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("Sound/{0}.wav", key), BundleCacheLevel.MIN, false);
			if(clip != null)
			{
				SoundEffect player = GetPlayer(key);
				player.setClip(clip);
				player.Play(clip, (float)SaveDataService.Instance.GetValue("SeVolume"));
			}
		}

		public AudioClip LoadAndPlayVoice(long cardId, string key)
		{
			if(!ValidateKey(key))
			{
				return null;
			}

			cardId = CardHelper.ConvertGeneration1(cardId);
			AudioClip clip = AssetBundleService.Instance.LoadAsset<AudioClip>(string.Format("Voice/{0}/{1}.ogg", cardId, key), BundleCacheLevel.MIN, false);
			if(clip == null)
			{
				return null;
			}

			// The player key joins the converted card ID and the voice key, so card 123 with key
			// _10060001 gets player "123_10060001" and each card's line has its own player.
			SoundEffect player = GetPlayer(string.Format("{0}{1}", cardId, key));
			player.setClip(clip);
			player.Play(clip, (float)SaveDataService.Instance.GetValue("VoiceVolume "));
			return clip;
		}

		private bool ValidateKey(string key)
		{
			// A saved EnableSound value of 0 makes both play methods return without loading
			// anything.
			if((int)SaveDataService.Instance.GetValue("EnableSound") == 0)
			{
				return false;
			}
			if(string.IsNullOrEmpty(key))
			{
				return false;
			}
			return true;
		}

		private SoundEffect GetPlayer(string key)
		{
			if(!list.ContainsKey(key))
			{
				// The first request for a key instantiates soundPrefeb, names the object after the
				// key and parents it under this loader.
				SoundEffect player = GameObject.Instantiate(soundPrefeb);
				player.name = key;
				player.transform.SetParent(this.transform);
				list.Add(key, player);
			}
			SoundEffect result = list[key];
			return result;
		}
	}
}
