/*
 * Draws a flat reference grid when the object wakes: 80 lines parallel to the z axis and 80
 * parallel to the x axis. Each line is a copy of the prefab LineRenderer, spaced by size, shifted
 * by offset and parented under this object.
 */
using UnityEngine;

namespace Quavibex.Development
{
	public class GridShower : MonoBehaviour
	{
		public LineRenderer prefab;
		float size = 0.09784999f;

		Vector3 offset = new Vector3(-0.281f, 0, -0.558f);

		void Awake()
		{
			for (int i = -40; i < 40; ++i)
			{
				var line = Instantiate(prefab);
				line.SetPositions(
					new Vector3[] { offset + new Vector3(i * size, 0, -1), offset + new Vector3(i * size, 0, 3) }
				);
				line.transform.SetParent(transform);
			}
			for (int j = -40; j < 40; ++j)
			{
				var line = Instantiate(prefab);
				line.SetPositions(
					new Vector3[] { offset + new Vector3(-1, 0, j * size), offset + new Vector3(3, 0, j * size) }
				);
				line.transform.SetParent(transform);
			}
		}
	}
}
