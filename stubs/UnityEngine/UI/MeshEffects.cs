// Stand-in for UnityEngine.UI's mesh effects: VertexHelper (a graphic's vertices and
// triangles), UIVertex, BaseMeshEffect, Shadow and Outline. Graphics build no meshes here, so
// nothing calls ModifyMesh on its own; when called, the effects add their shadow copies.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		// One vertex per triangle corner, in triangle order.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (var i in m_Indices) stream.Add(m_Verts[i]);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			foreach (var v in verts) {
				m_Indices.Add(m_Verts.Count);
				m_Verts.Add(v);
			}
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		protected Shadow() { }

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }

		// The vertices start..end become the shadow (moved by x, y, in the effect colour, its alpha
		// scaled by the vertex's own when useGraphicAlpha) and their originals are added after the
		// end of the list, so the shadow is drawn under them.
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++) {
				var original = verts[i];
				verts.Add(original);
				var shadow = original;
				shadow.position = new Vector3(original.position.x + x, original.position.y + y, original.position.z);
				var c = color;
				if (m_UseGraphicAlpha) c.a = (byte)(c.a * original.color.a / 255);
				shadow.color = c;
				verts[i] = shadow;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadowZeroAlloc(verts, m_EffectColor, 0, verts.Count, m_EffectDistance.x, m_EffectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

	// Four shadows, one toward each diagonal.
	public class Outline : Shadow
	{
		protected Outline() { }

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			float x = effectDistance.x, y = effectDistance.y;
			int start = 0, end = verts.Count;
			foreach (var d in new[] { new Vector2(x, y), new Vector2(x, -y), new Vector2(-x, y), new Vector2(-x, -y) }) {
				ApplyShadowZeroAlloc(verts, effectColor, start, end, d.x, d.y);
				start = end;
				end = verts.Count;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
