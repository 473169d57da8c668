/*
 * Pools BattleEffect instances by resource path. GetEffect reuses a detached effect with the same
 * path or loads a new one. Each frame, Update detaches finished effects so they can be reused. The
 * spawn methods place an effect, pick its layer and sorting order, and attach a linkage, and the
 * typed helpers add sounds and their own sorting orders. Effects that load successfully are only
 * ever added to the list, never removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Battle {
	public class EffectSpawner : SingletonComponent<EffectSpawner> {
		public class Constants {
			public const string BaseDir = "BattleImages/Lwf";
			/// <summary>
			/// Indexed by rarity minus one, so only rarity 1 to 4 is valid and other values throw.
			/// </summary>
			public static string[] DropLinkageNames = new string[] {
				"box_anime_bronze",
				"box_anime_silver",
				"box_anime_gold",
				"box_anime_black",
			};
		}

		[SerializeField] private BattleEffect effectPrefab;
		List<BattleEffect> list = new List<BattleEffect>();

		void Update() {
			list.ForEach((i) => {
				if (!i.IsDetached && i.IsFinished) {
					i.Detach();
				}
			});
		}

		public void PreLoad(string path) {
			GetEffect(path);
		}

		/// <summary>
		/// Returns null when loading fails or when Attach fails. An effect that failed to attach
		/// still stays in the pool.
		/// </summary>
		public BattleEffect SpawnEffect(Vector3 position, string path, string linkageName, string effectType, string blendMode = "normal") {
			var effect = GetEffect(path);
			if (effect == null) {
				return null;
			}
			effect.transform.localPosition = position;
			effect.gameObject.layer = GetLayer(effectType);
			// 1 is the default order, and the typed helpers below override it afterwards.
			effect.sortingOrder = 1;
			if (!effect.Attach(linkageName, blendMode, true)) {
				return null;
			}
			return effect;
		}

		public BattleEffect SpawnBattleEffect(Vector3 position, string path, string linkageName, string effectType, string blendMode = "normal") {
			return SpawnEffect(position, PathHelper.Combine("BattleImages/Lwf", path), linkageName, effectType, blendMode);
		}

		public BattleEffect SpawnHitEffect(Vector3 position, string attribute, int bonus) {
			// Thunder and dark use normal blending and every other attribute uses "add". A bonus
			// above 1 picks the "middle" linkage, so fire with bonus 2 gives
			// "attribute_fire_middle".
			var blendMode = (attribute == "thunder" || attribute == "dark") ? "normal" : "add";
			var linkage = string.Format("attribute_{0}_{1}", attribute, bonus > 1 ? "middle" : "small");
			var effect = SpawnBattleEffect(position, "attribute_effect/attribute_effect", linkage, "damage", blendMode);
			effect.sortingOrder = 2;
			return effect;
		}

		public BattleEffect SpawnSoulEffect(Vector3 position) {
			SingletonComponent<SoundService>.Instance.PlaySe("_10610001");
			var effect = SpawnBattleEffect(position, "soul_descend/soul_descend", "soul_effect", "damage", "add");
			effect.sortingOrder = 3;
			// The movie is stopped right after attaching and restarted by a 0.5-second null tween
			// on the effect's object.
			effect.CurrentMovie.Stop();
			Uween.TweenNull.Add(effect.gameObject, 0.5f).Then(() => {
				effect.CurrentMovie.Play();
			});
			return effect;
		}

		public BattleEffect SpawnEnterEffect(Vector3 position) {
			SingletonComponent<BattleEngine>.Instance.Resources.LoadAndPlaySound("_31510001");
			var effect = SpawnBattleEffect(position, "enemy_enter/enemy_enter", "enemy_enter_MC", "damage");
			effect.sortingOrder = 0;
			return effect;
		}
		public BattleEffect SpawnDeadEffect(Vector3 position) {
			SingletonComponent<BattleEngine>.Instance.Resources.LoadAndPlaySound("_31510001");
			var effect = SpawnBattleEffect(position, "enemy_down/enemy_down", "enemy_down_MC", "damage");
			effect.sortingOrder = 0;
			return effect;
		}

		public void SpawnDropEffect(Vector3 dropPosition, long rarity) {
			// Rarity below 4 plays one sound and higher rarity plays the other.
			SingletonComponent<SoundService>.Instance.PlaySe(rarity < 4 ? "_10620001" : "_10630001");
			var linkageName = Constants.DropLinkageNames[rarity - 1];
			SpawnBattleEffect(dropPosition + Vector3.up * 0.04f, "item_box/item_box", linkageName, "unit");
		}

		BattleEffect GetEffect(string path) {
			// Only an effect that is detached and has the identical path is reused.
			var effect = list.Find((i) => i.IsDetached && i.path == path);
			if (effect != null) {
				return effect;
			}

			return CreateEffect(path);
		}

		/// <summary>
		/// A failed load destroys the new object, so only loaded effects enter the pool. Each one
		/// is shrunk to 0.001 and parented without keeping world position.
		/// </summary>
		BattleEffect CreateEffect(string path) {
			var effect = Instantiate(effectPrefab);
			if (!effect.Load(path)) {
				Destroy(effect.gameObject);
				return null;
			}
			effect.Scale(0.001f, 0.001f);
			effect.transform.SetParent(transform, false);

			list.Add(effect);

			return effect;
		}

		/// <summary>
		/// "field" maps to layer 8 and every other type, named or not, maps to 11.
		/// </summary>
		public static int GetLayer(string effectType) {
			switch (effectType) {
				case "field": return 8;
				case "unit":
				case "bad_states": return 11;
				case "miss":
				case "damage": return 11;
				case "playerSkill":
				case "screen": return 11;
				default: return 11;
			}
		}
	}
}
