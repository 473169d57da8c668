/*
 * Once at Start, sets the camera's near clip, far clip and field of view from the x, y and z scale
 * of m_mayaCamera.
 */
using UnityEngine;

public class MayaCamera : MonoBehaviour {

	[SerializeField]
	private Transform m_mayaCamera;

	[SerializeField]
	private Camera m_targetCamera;

	// Use this for initialization
	void Start () {
		m_targetCamera.nearClipPlane = m_mayaCamera.localScale.x;
		m_targetCamera.farClipPlane  = m_mayaCamera.localScale.y;
		m_targetCamera.fieldOfView   = m_mayaCamera.localScale.z;
	}
}
