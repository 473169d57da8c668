// Stand-in for Unity's renderer components (Renderer, MeshRenderer, SpriteRenderer,
// LineRenderer), MeshFilter and ParticleSystem: they keep what the game sets and reads back;
// nothing is drawn.
namespace UnityEngine
{
	public abstract class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] int m_sortingOrder;
		[SerializeField] Material m_sharedMaterial;
		Material m_instance;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }

		/// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
		public Material material
		{
			get {
				if (m_instance == null) {
					m_instance = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material((Shader)null);
					m_instance.name = (m_sharedMaterial != null ? m_sharedMaterial.name : "Default-Material") + " (Instance)";
					m_sharedMaterial = m_instance;
				}
				return m_instance;
			}
			set { m_sharedMaterial = m_instance = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_sprite;
		[SerializeField] Color m_color = Color.white;
		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
	}

	public sealed class LineRenderer : Renderer
	{
		// Nothing reads the positions back: there is no line to draw.
		public void SetPositions(Vector3[] positions) { }
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_sharedMesh;
		Mesh m_instance;

		/// <summary>This filter's own copy of its mesh, made on first use as Unity does.</summary>
		public Mesh mesh
		{
			get {
				if (m_instance == null) {
					var s = m_sharedMesh;
					m_instance = new Mesh { name = (s != null ? s.name : "") + " Instance" };
					if (s != null) {
						m_instance.vertices = (Vector3[])s.vertices.Clone();
						m_instance.triangles = (int[])s.triangles.Clone();
						m_instance.uv = (Vector2[])s.uv.Clone();
						m_instance.colors = (Color[])s.colors.Clone();
					}
					m_sharedMesh = m_instance;
				}
				return m_instance;
			}
			set { m_sharedMesh = m_instance = value; }
		}
	}

	/// <summary>Plays for its duration (5 s, looping, as a new system in Unity) once Play is called;
	/// Play and Stop reach the child systems too.</summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_duration = 5f;
		[SerializeField] bool m_looping = true;
		bool m_playing;
		double m_started;

		public bool isPlaying { get { return m_playing && (m_looping || Time.s_time - m_started < m_duration); } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (var ps in Systems(withChildren)) {
				if (ps.isPlaying) continue;
				ps.m_playing = true;
				ps.m_started = Time.s_time;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (var ps in Systems(withChildren)) ps.m_playing = false;
		}

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}
}
