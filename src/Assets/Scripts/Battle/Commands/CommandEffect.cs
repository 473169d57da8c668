/*
 * The constructor reads every setting from the raw command data and resolves the fallback skill id
 * from the unit right away. Initialization spawns the effect at the computed position and
 * subscribes to its completion. Completion and disposal both unsubscribe and clear the field, so
 * the handler is detached only once.
 */
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle.Commands
{
	/// <summary>
	/// スキルのLWFエフェクトを出す。
	/// effect_name はスキルLWF (SkillLwf/{skill_id}/{skill_id}) のリンケージ名。skill_id が無ければ chara のスキル。
	/// 出す位置は to (キャラ番号 か グリッド座標 {x, y, z})、無ければ chara の足元。
	/// break_type が manual 以外のときはエフェクトの再生が終わったら終わる。
	/// </summary>
	public class CommandEffect : Command
	{
		private readonly int m_charaIndex;

		private readonly string m_effectType;

		private readonly string m_effectName;

		private readonly string m_blendMode;

		private readonly JsonObject m_to;

		private readonly long m_skillId;

		private BattleEffect m_effect;

		public CommandEffect(JsonDictionary raw)
			: base(raw)
		{
			m_charaIndex = (int)raw["chara"];
			m_effectType = raw.ContainsKey("effect_type") ? (string)raw["effect_type"] : "unit";
			m_effectName = (string)raw["effect_name"];
			// A blend_mode key that holds null also falls back to normal.
			m_blendMode = (raw.ContainsKey("blend_mode") && raw["blend_mode"] != null) ? (string)raw["blend_mode"] : "normal";
			m_to = raw.ContainsKey("to") ? raw["to"] : null;
			m_skillId = raw.ContainsKey("skill_id") ? (long)raw["skill_id"] : engine.UnitManager.Get(m_charaIndex).skillId;
		}

		protected override void OnDispose()
		{
			if (m_effect != null)
			{
				m_effect.OnCompleteEvent -= OnCompleteEffect;
				m_effect = null;
			}
		}

		protected override void OnInitialize()
		{
			string path = PathHelper.Combine("SkillLwf", PathHelper.GetPathWithoutExtension(LWFBundleLoader.GetSkillLwfPath(m_skillId)));
			m_effect = EffectSpawner.Instance.SpawnEffect(GetPosition(), path, m_effectName, m_effectType, m_blendMode);
			if (m_effect == null)
			{
				Finish();
				return;
			}
			m_effect.OnCompleteEvent += OnCompleteEffect;
		}

		private void OnCompleteEffect()
		{
			// Clearing the field here keeps OnDispose from unsubscribing a second time, and the
			// isFinished check keeps the command from finishing twice.
			m_effect.OnCompleteEvent -= OnCompleteEffect;
			m_effect = null;
			if (m_breakType != BREAKTYPE_MANUAL && !isFinished)
			{
				Finish();
			}
		}

		private Vector3 GetPosition()
		{
			if (m_to == null)
			{
				return engine.UnitManager.Get(m_charaIndex).footPosition;
			}
			// A dictionary target is a grid coordinate with y defaulting to 0, e.g. {x: 2, z: 3}
			// becomes GridToPosition(2, 0, 3); any other value is cast to a unit index.
			if (m_to.IsDictionary)
			{
				JsonDictionary grid = m_to.dictionary;
				return BattleLayouter.GridToPosition((float)grid["x"], grid.ContainsKey("y") ? (float)grid["y"] : 0f, (float)grid["z"]);
			}
			return engine.UnitManager.Get((int)m_to).footPosition;
		}
	}
}
