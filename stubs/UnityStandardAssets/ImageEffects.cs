// Stand-in for Unity's Standard Assets image effects (camera post-processing). Nothing is
// drawn: each is a component that holds the settings the game sets and is on or off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Grayscale : MonoBehaviour
	{
		public Shader shader;
	}

	public class SepiaTone : MonoBehaviour
	{
		public Shader shader;
	}

	public class Blur : MonoBehaviour
	{
	}
}
