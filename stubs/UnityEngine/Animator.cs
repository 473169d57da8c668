// Stand-in for UnityEngine.Animator: it keeps the parameters and the state that the game
// sets (SetBool/SetTrigger/SetInteger/Play); no animation runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;
		public int fullPathHash { get { return m_hash; } }
		public int shortNameHash { get { return m_hash; } }
		public int nameHash { get { return m_hash; } }
		public float normalizedTime { get { return m_time; } }
		public float length { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_hash || m_hash == Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)); }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
		int m_state;
		double m_stateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public static int StringToHash(string name)
		{
			unchecked { int h = 23; foreach (var c in name ?? "") h = h * 31 + c; return h; }
		}
		public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_params[id] = value; }
		public bool GetBool(string name) { return m_params.TryGetValue(StringToHash(name), out var v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_params[id] = value; }
		public int GetInteger(string name) { return m_params.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
		public float GetFloat(string name) { return m_params.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params.Remove(StringToHash(name)); }
		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName)); }
		public void Play(int stateNameHash) { m_state = stateNameHash; m_stateStart = Time.s_time; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_hash = m_state, m_time = (float)(Time.s_time - m_stateStart) * speed };
		}
		public void Update(float deltaTime) { }
		public void Rebind() { }
	}
}
