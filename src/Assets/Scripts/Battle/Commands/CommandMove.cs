/*
 * Moves a unit in a straight line from its grid position by the offset in the 'to' entry,
 * interpolating by the command's ratio on each update and once more on finish.
 */
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle.Commands
{
	public class CommandMove : Command
	{
		private readonly int m_charaIndex;

		private BattleUnit m_unit;

		private float m_x;

		private float m_y;

		private float m_z;

		private Vector3 m_toPoint;

		private Vector3 m_fromPoint;

		public CommandMove(JsonDictionary raw)
			: base(raw)
		{
			m_charaIndex = (int)raw["chara"];
			// Without 'to', every offset stays 0 and the unit stays where it is.
			if (raw.ContainsKey("to"))
			{
				JsonDictionary dictionary = raw["to"].dictionary;
				m_x = (float)dictionary["x"];
				// y is optional and defaults to 0, while x and z must be present.
				m_y = (dictionary.ContainsKey("y") ? ((int)dictionary["y"]) : 0);
				m_z = (float)dictionary["z"];
			}
		}

		protected override void OnDispose()
		{
			m_unit = null;
		}

		protected override void OnInitialize()
		{
			m_unit = engine.UnitManager.Get(m_charaIndex);
			m_fromPoint = m_unit.gridPosition;
			if (m_unit.isLeft)
			{
				// Left-side units are mirrored on x and z, so x=2 becomes -2; y is kept.
				m_x *= -1f;
				m_z *= -1f;
			}
			m_toPoint = new Vector3(m_fromPoint.x + m_x, m_fromPoint.y + m_y, m_fromPoint.z + m_z);
		}

		protected override void OnUpdate()
		{
			Move(m_unit);
		}

		protected override void OnFinish()
		{
			Move(m_unit);
		}

		protected virtual void Move(BattleUnit unit)
		{
			Vector3 vector = Vector3.Lerp(m_fromPoint, m_toPoint, ratio);
			unit.Move(vector);
		}
	}
}
