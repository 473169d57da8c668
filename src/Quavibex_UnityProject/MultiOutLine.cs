/*
 * Draws an outline in eight directions around a UI graphic by copying its mesh once per offset:
 * four diagonal, two horizontal and two vertical shifts of effectDistance, all in effectColor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	[AddComponentMenu("UI/Effects/MultiOutLine")]
	public class MultiOutLine : Outline
	{
		protected MultiOutLine()
		{ }

		// 水平vertの２倍の計5倍必要になる
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			// Reserving space up front means the copies appended below cause fewer list
			// reallocations.
			var neededCpacity = verts.Count * 5;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;

			var start = 0;
			var end = verts.Count;
			// Each pass turns the range from start to the current end into a shadow and appends an
			// unshifted copy of it. The next pass then works on that copy, so the original glyphs
			// end up last and draw above every shadow.
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, 0f);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, 0f);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, effectDistance.y);

			start = end;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, -effectDistance.y);

			// GetUIVertexStream yields a triangle list, so the mesh is rebuilt from it with
			// AddUIVertexTriangleStream.
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

}
