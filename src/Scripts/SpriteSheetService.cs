/*
 * Collects motion image names to load for battle units, loads each as a texture plus JSON pair and
 * caches the parsed sheet by name. Callers queue names through AddLoadable or
 * AddLoadableAllUnitAssets, which skip names already queued or cached, then run LoadWait to load
 * the whole queue and clear it. Each load goes through asset bundles, or over WWW from baseUri
 * when isChecker is set, in which case SetupUri must run first. GetSpriteSheet returns a cached
 * sheet or null, and the two unload methods empty the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Quavibex
{
	public class SpriteSheetService : SingletonComponent<SpriteSheetService>
	{
		/// <summary>
		/// Names waiting for LoadWait; emptied after each LoadWait.
		/// </summary>
		private List<string> loadableList = new List<string>();
		/// <summary>
		/// Loaded sheets keyed by motion image name; the first sheet stored under a name is kept.
		/// </summary>
		private Dictionary<string, SpriteSheet> spriteSheets = new Dictionary<string, SpriteSheet>();
		/// <summary>
		/// Static, so one base URI is shared by every instance; set only by SetupUri.
		/// </summary>
		private static string baseUri;
		/// <summary>
		/// When true, loads go through LoadSpriteSheetWWW instead of asset bundles.
		/// </summary>
		public bool isChecker;

		public static void SetupUri()
		{
			baseUri = PathHelper.Combine(ConfigService.Instance.General.TemporaryUri, "unit_image");
		}

		public void Unload()
		{
			// Dispose only drops the sheet's references to the texture and JSON.
			foreach (var keyvalue in spriteSheets)
			{
				keyvalue.Value.Dispose();
			}
			loadableList.Clear();
			spriteSheets.Clear();
		}

		public void UnloadWithBundle()
		{
			foreach (var keyvalue in spriteSheets)
			{
				keyvalue.Value.Dispose();
				var assetService = AssetBundleService.Instance;
				assetService.UnloadAsset(assetService.GetAssetBundleName(string.Format("UnitImages/{0}_p0.png", keyvalue.Key)), true);
				assetService.UnloadAsset(assetService.GetAssetBundleName(string.Format("UnitImages/{0}_p0.json", keyvalue.Key)), true);
			}
			loadableList.Clear();
			spriteSheets.Clear();
		}

		public SpriteSheet GetSpriteSheet(string dir, string key, string suffix = "")
		{
			var motionImageName = Battle.MotionHelper.GetMotionImageName(dir, key, suffix);
			return spriteSheets.ContainsKey(motionImageName) ? spriteSheets[motionImageName] : null;
		}

		public void AddLoadable(Models.Unit unit, string key)
		{
			// The "leave" motion queues nothing.
			if (key == "leave")
			{
				return;
			}
			AddLoadable(unit.cardId, unit.jobId, unit.jobRank, unit.jobType, unit.gender, unit.weaponImageId, unit.side, key);
		}

		public void AddLoadable(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string side, string key)
		{
			string motionImageName;

			// Queues the body sheet for the unit, then one weapon sheet per default layer with the
			// layer name as suffix.
			motionImageName = Battle.MotionHelper.GetMotionImageName(cardId, jobRank, jobType, side, key);
			AddLoadable(motionImageName);

			var motionLayers = Battle.MotionHelper.GetDefaultLayers(cardId, jobId, jobRank, jobType, gender, side);
			for (int i = 0, size = motionLayers.Count; i < size; i++)
			{
				var layer = motionLayers[i].layer;
				var dir = Battle.MotionHelper.GetWeaponDir(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, layer);
				AddLoadable(dir, key, layer);
			}
		}

		private void AddLoadable(string dir, string key, string suffix = "")
		{
			AddLoadable(Battle.MotionHelper.GetMotionImageName(dir, key, suffix));
		}

		private void AddLoadable(string motionImageName)
		{
			if (!IsLoaded(motionImageName))
			{
				this.loadableList.Add(motionImageName);
			}
		}

		public IEnumerator LoadWait()
		{
			// All queued loads run under the unifier and are awaited together; the queue is then
			// cleared, including names whose load cached nothing.
			using (var unifier = new CoroutineUnifier(this))
			{
				for(int i = 0, size = loadableList.Count; i < size; i++)
				{
					unifier.Add(LoadSpriteSheetSelector(loadableList[i]));
				}
				yield return unifier.Wait();
			}
			loadableList.Clear();
		}

		public void AddLoadableAllUnitAssets(JsonDictionary battleJson, string key = "")
		{
			battleJson["units"].collection.ForEach((JsonObject i) =>
				{
					AddLoadableUnitAssets((long)i["card_id"], (long)i["job_id"], (long)i["job_rank"], (long)i["job_type"], (long)i["gender"], (string)i["weapon_image_id"], (string)i["side"], (long)i["now_life"], key);
				});
		}

		public void AddLoadableAllUnitAssets(Battle.BattleUnit[] units, string key = "")
		{
			Array.ForEach(units, (Battle.BattleUnit i) =>
				{
					var model = i.model;
					AddLoadableUnitAssets(model.cardId, model.jobId, model.jobRank, model.jobType, model.gender, model.weaponImageId, model.side, model.nowLife, key);
				});
		}

		private void AddLoadableUnitAssets(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string side, long nowLife, string key)
		{
			// A given key queues only that motion; otherwise "idle" is queued, plus "death" when
			// nowLife is 0 or below.
			if (!string.IsNullOrEmpty(key))
			{
				InnerAddLoadableUnitAssets(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, key);
				return;
			}

			InnerAddLoadableUnitAssets(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, "idle");
			if (nowLife <= 0)
			{
				InnerAddLoadableUnitAssets(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, "death");
			}
		}

		private void InnerAddLoadableUnitAssets(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string side, string key)
		{
			string dir;
			dir = Battle.MotionHelper.GetDir(cardId, jobRank, jobType, side);
			AddLoadable(dir, key, string.Empty);

			var motionLayers = Battle.MotionHelper.GetDefaultLayers(cardId, jobId, jobRank, jobType, gender, side);
			for (int i = 0, size = motionLayers.Count; i < size; i++)
			{
				var layer = motionLayers[i].layer;
				dir = Battle.MotionHelper.GetWeaponDir(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, layer);
				AddLoadable(dir, key, layer);
			}
		}

		public IEnumerator LoadSpriteSheet(string dir, string key, string suffix = "", string basePath = "")
		{
			yield return LoadSpriteSheetSelector(Battle.MotionHelper.GetMotionImageName(dir, key, suffix), basePath);
		}

		public IEnumerator LoadSpriteSheetWWW(string dir, string key, string suffix = "")
		{
			yield return LoadSpriteSheetWWW(Battle.MotionHelper.GetMotionImageName(dir, key, suffix));
		}

		private IEnumerator LoadSpriteSheetSelector(string motionImageName, string basePath = "")
		{
			// isChecker is read when each load starts, not when the name was queued.
			if (isChecker)
			{
				yield return LoadSpriteSheetWWW(motionImageName);
			}
			else
			{
				yield return LoadSpriteSheetAssetBundle(motionImageName, basePath);
			}
		}

		public IEnumerator LoadSpriteSheetAssetBundle(string motionImageName, string basePath)
		{
			// Already cached names end immediately.
			if(spriteSheets.ContainsKey(motionImageName))
			{
				yield break;
			}

			var assetService = AssetBundleService.Instance;
			// basePath is concatenated directly with the name, so a custom value needs its
			// trailing slash; e.g. "UnitImages/" and "a" give "UnitImages/a_p0.png".
			basePath = string.IsNullOrEmpty(basePath) ? "UnitImages/" : basePath;
			var path = string.Format("{0}{1}_p0.png", basePath, motionImageName);
			yield return assetService.LoadAssetAsyncCoroutine<Texture2D>(path);
			// After the async load is awaited, the texture is fetched synchronously; a null
			// texture ends without caching, and the JSON is then read synchronously from the same
			// base path.
			var texture = assetService.LoadAsset<Texture2D>(path);
			if(texture == null)
			{
				yield break;
			}
			path = string.Format("{0}{1}_p0.json", basePath, motionImageName);
			var textAsset = assetService.LoadAsset<TextAsset>(path);
			AddSpriteSheets(motionImageName, texture, textAsset.text);
		}

		public IEnumerator LoadSpriteSheetWWW(string motionImageName)
		{
			if(spriteSheets.ContainsKey(motionImageName))
			{
				yield break;
			}

			// Both requests share this URI stem; an error on either ends the coroutine without
			// caching anything.
			var uri = string.Format("{0}/{1}_p0", baseUri, motionImageName);
			Texture2D texture;
			using (var www = new WWW(uri + ".png"))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					yield break;
				}
				texture = www.textureNonReadable;
			}

			string json;
			using (var www = new WWW(uri + ".json"))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					yield break;
				}
				json = www.text;
			}

			if (texture != null && json != null)
			{
				AddSpriteSheets(motionImageName, texture, json);
			}
		}

		private bool IsLoaded(string motionImageName)
		{
			// Queued names count as loaded, so the same name is never queued twice.
			return loadableList.Contains(motionImageName) || spriteSheets.ContainsKey(motionImageName);
		}

		private void AddSpriteSheets(string dir, string key, string suffix, Texture2D texture, string text)
		{
			var motionImageName = Battle.MotionHelper.GetMotionImageName(dir, key, suffix);
			AddSpriteSheets(motionImageName, texture, text);
		}

		private void AddSpriteSheets(string motionImageName, Texture2D texture, string text)
		{
			if (!spriteSheets.ContainsKey(motionImageName))
			{
				var sprites = new SpriteSheet(texture, text);
				spriteSheets.Add(motionImageName, sprites);
			}
		}

		/// <summary>
		/// Holds a texture and its parsed JSON; Dispose clears both references without destroying
		/// the texture.
		/// </summary>
		public class SpriteSheet
		{
			public Texture2D texture
			{
				get;
				private set;
			}
			public JsonDictionary json
			{
				get;
				private set;
			}

			public SpriteSheet(Texture2D texture, string json)
			{
				this.texture = texture;
				// The JSON text is parsed once here and cast to JsonDictionary.
				this.json = (JsonDictionary)Json.Deserialize(json);
			}

			public void Dispose()
			{
				this.texture = null;
				this.json = null;
			}
		}
	}
}
