// Stand-in for UnityEngine.Camera: its settings and the screen/world conversions, computed
// for an orthographic or perspective camera of the stand-in's screen size. Nothing renders.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Unity's Camera.main gives the first enabled camera tagged MainCamera; this stub ignores
		/// the tag and returns whatever Camera FindObjectOfType finds.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			var local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.TransformPoint(local);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var local = transform.InverseTransformPoint(p);
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (h == 0f) h = 1f;
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
	}
}
