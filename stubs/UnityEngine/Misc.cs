// Stand-in for the rest of the engine that the game uses: RectTransformUtility, and the
// namespaces that game files import without using anything from them.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>The point of the rectangle's plane under a screen point, in the rectangle's local
		/// space; with no camera the screen is the canvas's world space (overlay).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = screenPoint;
			if (cam != null) world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}

// Imported by game files; nothing from them is used. A namespace exists once it holds a type.
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing.MiniJSON { internal static class NamespaceMarker { } }
