/*
 * Spawns floating battle numbers and labels as children of this singleton. Each popup is placed at
 * the UI position of a world point, raised by a fixed amount per kind. Once created, each
 * indicator animates and destroys itself.
 */
using UnityEngine;

namespace Quavibex.Battle {
	public class DamageSpawner : SingletonComponent<DamageSpawner> {
		[SerializeField] private DamageIndicator damagePrefab;
		[SerializeField] private SoulIndicator soullPrefab;
		[SerializeField] private RecoveryIndicator recoveryPrefab;
		[SerializeField] private CriticalIndicator criticalPrefab;
		[SerializeField] private AvoidIndicator avoidPrefab;

		public void SpawnDamage(Vector3 position3D, int value, bool critical = false) {
			var damage = Instantiate(damagePrefab);
			// Passing false keeps the prefab's local values, so the localPosition below is
			// relative to the spawner.
			damage.transform.SetParent(transform, false);
			damage.transform.localPosition =
				Vector3.up * 40 +
				BattleCamera.GetUIPosition(position3D)
				;
			// A critical hit adds a separate label 68 units up and keeps full scale. A normal hit
			// is shrunk to 0.8.
			if (critical) {
				SpawnCritical(position3D);
			} else {
				damage.transform.localScale = Vector3.one * 0.8f;
			}

			// Play must run in the same frame as Instantiate, because the indicator destroys
			// itself in LateUpdate once it has no unfinished digits.
			damage.Play(value);
		}

		public void SpawnSoulDamage(Vector3 position3D, int value) {
			var soul = Instantiate(soullPrefab);
			soul.transform.SetParent(transform, false);
			soul.transform.localPosition =
				Vector3.up * 80 +
				BattleCamera.GetUIPosition(position3D)
				;

			soul.Play(value);
		}

		public void SpawnRecovery(Vector3 position3D, int value) {
			var recovery = Instantiate(recoveryPrefab);
			recovery.transform.SetParent(transform, false);
			recovery.transform.localPosition =
				Vector3.up * 40 +
				BattleCamera.GetUIPosition(position3D)
				;

			recovery.Play(value);
		}

		void SpawnCritical(Vector3 position3D) {
			var critical = Instantiate(criticalPrefab);
			critical.transform.SetParent(transform, false);
			critical.transform.localPosition =
				Vector3.up * 68 +
				BattleCamera.GetUIPosition(position3D)
				;
		}

		public void SpawnAvoid(Vector3 position3D) {
			var avoid = Instantiate(avoidPrefab);
			avoid.transform.SetParent(transform, false);
			avoid.transform.localPosition =
				Vector3.up * 40 +
				BattleCamera.GetUIPosition(position3D)
				;
		}
	}
}
