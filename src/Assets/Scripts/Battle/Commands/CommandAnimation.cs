/*
 * The constructor resolves the unit from the chara index and registers the motion with the sprite
 * sheet service before the command runs. Initialization looks up the motion's frame count and
 * plays the motion once from frame 0, and each update compares the frame counter against that
 * count.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	/// <summary>
	/// ユニットにモーション(animation_name)を再生させる。
	/// break_type が manual 以外のときはモーションを一巡したら終わる。
	/// </summary>
	public class CommandAnimation : Command
	{
		private readonly int m_charaIndex;

		private readonly string m_animationName;

		private BattleUnit m_unit;

		private int m_motionFrames;

		public CommandAnimation(JsonDictionary raw)
			: base(raw)
		{
			m_charaIndex = (int)raw["chara"];
			m_animationName = (string)raw["animation_name"];
			m_unit = engine.UnitManager.Get(m_charaIndex);
			SingletonComponent<SpriteSheetService>.Instance.AddLoadable(m_unit.model, m_animationName);
		}

		protected override void OnDispose()
		{
			m_unit = null;
		}

		protected override void OnInitialize()
		{
			Quavibex.Models.JobAnimation motionData = MotionHelper.GetMotionData(m_unit.model, m_animationName);
			// Without motion data for this model and name, the command finishes at once.
			if (motionData == null)
			{
				Finish();
				return;
			}
			m_motionFrames = motionData.frames;
			m_unit.PlayMotion(m_animationName, 0, false);
		}

		protected override void OnUpdate()
		{
			if (m_breakType != BREAKTYPE_MANUAL && m_frameCount >= m_motionFrames)
			{
				Finish();
			}
		}
	}
}
