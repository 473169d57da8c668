/*
 * Keeps one MonoBehaviour per type T. Instance returns the cached or scene copy, or else builds
 * one on a GameObject that survives scene loads.
 */
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// シーンに一つだけ存在するコンポーネント
	/// </summary>
	public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		/// <summary>
		/// インスタンスが存在するかどうか (生成はしない)
		/// </summary>
		public static bool Valid
		{
			get {
				// A scene object found here is cached, so later checks skip the search.
				if (instance == null) {
					instance = FindObjectOfType<T>();
				}
				return instance != null;
			}
		}

		/// <summary>
		/// インスタンスを返す。無い場合は生成する
		/// </summary>
		public static T Instance
		{
			get {
				if (!Valid) {
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			// Only the first instance to wake is kept; a later one still runs OnInitialize.
			if (instance == null) {
				instance = this as T;
			}
			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
		}
	}
}
