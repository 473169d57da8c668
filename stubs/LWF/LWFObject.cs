// Stand-in for LWF's Unity side: LWFObject, the component that loads an LWF data file and runs
// it on the engine's frame loop (one Exec per Update, by Time.deltaTime), and ResourceCache,
// which hands out the data files. Nothing is drawn, so the drawing settings (prefixes, z
// offsets, render queue, cameras, additional colour, textures, shader, renderer) change nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using LWF.UnityRenderer;

namespace LWF
{
	public class LWFObject : MonoBehaviour
	{
		bool m_autoUpdate;
		Action<LWFObject> m_destroyCallback;

		public LWF lwf { get; private set; }
		public int sortingOrder { get; set; }
		public ColorTransform colorTransform { get; private set; }

		public bool Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate, int renderQueueOffset,
			Camera renderCamera, Camera inputCamera, bool autoUpdate, bool useAdditionalColor,
			Func<Data, bool> lwfDataCallback, Action<LWFObject> lwfLoadCallback, Action<LWFObject> lwfDestroyCallback,
			Func<string, byte[]> lwfDataLoader, Func<string, Texture2D> textureLoader, Action<Texture2D> textureUnloader,
			string shaderName = null)
		{
			var data = ResourceCache.SharedInstance().LoadLWFData(path, lwfDataLoader);
			if (data == null || !data.Check()) return false;
			if (lwfDataCallback != null && !lwfDataCallback(data)) return false;
			lwf = new LWF(data);
			m_autoUpdate = autoUpdate;
			m_destroyCallback = lwfDestroyCallback;
			if (lwfLoadCallback != null) lwfLoadCallback(this);
			return true;
		}

		public void UseUIVertexRenderer() { }

		public void SetColorTransform(ColorTransform colorTransform) { this.colorTransform = colorTransform; }

		public void Scale(float scaleX, float scaleY) { transform.localScale = new Vector3(scaleX, scaleY, transform.localScale.z); }

		void Update()
		{
			if (lwf != null && m_autoUpdate) lwf.Exec(Time.deltaTime);
		}

		void OnDestroy()
		{
			if (m_destroyCallback != null) m_destroyCallback(this);
		}
	}
}

namespace LWF.UnityRenderer
{
	public class ResourceCache
	{
		static ResourceCache s_instance;
		readonly Dictionary<string, Data> m_data = new Dictionary<string, Data>();

		public static ResourceCache SharedInstance() { return s_instance ?? (s_instance = new ResourceCache()); }

		/// <summary>
		/// The data file at the path: a blank file named after it (see Data). A loader, when given,
		/// says whether the file is there (no bytes: no file).
		/// </summary>
		public Data LoadLWFData(string path, Func<string, byte[]> lwfDataLoader = null)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (lwfDataLoader != null && lwfDataLoader(path) == null) return null;
			Data data;
			if (!m_data.TryGetValue(path, out data)) m_data[path] = data = new Data(path);
			return data;
		}
	}
}
