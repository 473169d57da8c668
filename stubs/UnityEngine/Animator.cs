// Stand-in for UnityEngine.Animator: no state machine runs, so an animator stays in its entry
// state; the parameters the game sets (SetBool/SetTrigger/SetInteger) are not kept, as nothing
// reads them back.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		/// <summary>The state's hash: 0 for the entry state, which has no name.</summary>
		public int fullPathHash { get; }
	}

	public class Animator : Behaviour
	{
		public static int StringToHash(string name)
		{
			unchecked { int h = 23; foreach (var c in name ?? "") h = h * 31 + c; return h; }
		}
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetTrigger(string name) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}
}
