/*
 * Declares a transition effect contract: In and Out coroutines plus the effect's GameObject and
 * Transform.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex {
	public interface ITransitionEffect {
		IEnumerator In ( );
		IEnumerator Out ( );
		GameObject gameObject { get; }
		Transform transform { get; }
	}
}
