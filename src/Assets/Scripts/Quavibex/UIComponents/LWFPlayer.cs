/*
 * Wraps LWFObject to load an LWF animation file, optionally attach one named movie to its root,
 * and control playback through CurrentMovie. Load must succeed before the play, stop, goto,
 * visibility, blend and alpha methods are used, because those go through CurrentMovie. Valid
 * records whether the last load worked. Static helpers list an LWF file's movie linkage names and
 * map blend mode names to LWF constants.
 */
using LWF;
using LWF.UnityRenderer;
using System;
using UnityEngine;

namespace Quavibex
{
	public class LWFPlayer : LWFObject
	{
		/// <summary>LWFファイルパス</summary>
		public string path;
		/// <summary>表示するMovieのリンケージ名</summary>
		public string linkageName;
		/// <summary>加算カラーを使用するか</summary>
		public bool useAdditionalColor;
		/// <summary>AutoPlayの場合</summary>
		public bool autoPlay;
		/// <summary>表示位置</summary>
		public bool leftTop;
		/// <summary>アタッチした movie 変更後に使用してください。</summary>
		public LWF.Movie CurrentMovie
		{
			get;
			protected set;
		}
		/// <summary>LWFが読込めたかどうか</summary>
		public bool Valid
		{
			get;
			private set;
		}

		private void Start()
		{
			// With autoPlay set, Start loads from the Inspector path and linkage name; otherwise a
			// caller must call Load.
			if (this.autoPlay) Load(this.path, this.linkageName);
		}

		public bool Load(System.Action<LWF.Movie> onLoad = null)
		{
			return Load(path, linkageName, onLoad);
		}

		public bool Load(string path, string linkageName = "", System.Action<LWF.Movie> onLoad = null)
		{
			// Loads through the base LWFObject overload, passing useAdditionalColor and fixed
			// values for the rest.
			this.Valid = this.Load(path, null, string.Empty, 0f, 0.0001f, 0, null, null, true, this.useAdditionalColor, null, null, null, null, null, null, "LWF");

			if (!this.Valid)
			{
				return false;
			}

			this.lwf.interactive = false;
			this.path = path;

			// With an empty linkage name no movie is attached and CurrentMovie keeps its earlier
			// value, null after a first load; onLoad receives that value.
			if (!string.IsNullOrEmpty(linkageName))
			{
				this.linkageName = linkageName;
				this.CurrentMovie = this.lwf._root.AttachMovie(linkageName, linkageName, -1, false, null, null, null, null, null, null);
				this.Valid = (this.CurrentMovie != null);
				if (!this.Valid)
				{
					return false;
				}
			}

			if (leftTop)
				this.lwf._root.MoveTo(-512.0f, -288.0f);

			if (onLoad != null)
				onLoad(this.CurrentMovie);

			return true;
		}

		/// <summary>
		/// Rootの再生を止める
		/// </summary>
		public void Stop()
		{
			CurrentMovie.Stop();
		}

		/// <summary>
		/// 指定movieの再生を止める
		/// </summary>
		public void Stop(string name)
		{
			// The lookup waits for the root's next render event. The handler clears the root's
			// render handlers so it runs once, and a name that is not found is ignored.
			this.CurrentMovie.lwf._root.AddEventHandler("render", movie => {
				movie.lwf._root.ClearEventHandler("render");
				var find = movie.lwf.SearchMovieInstance(name);
				if (find != null) {
					find.Stop();
				}
			});
		}

		/// <summary>
		/// Rootの再生を開始
		/// </summary>
		public void Play()
		{
			CurrentMovie.Play();
		}

		/// <summary>
		/// 指定movieの再生を開始
		/// </summary>
		public void Play(string name)
		{
			// Uses the same one-shot render-event deferral as Stop(string).
			this.CurrentMovie.lwf._root.AddEventHandler("render", movie => {
				movie.lwf._root.ClearEventHandler("render");
				var find = movie.lwf.SearchMovieInstance(name);
				if (find != null) {
					find.Play();
				}
			});
		}


		/// <summary>
		/// 指定フレームへ移動して再生を開始
		/// </summary>
		/// <param name="frame"></param>
		public void GotoAndPlay(int frame)
		{
			CurrentMovie.GotoAndPlay(frame);
		}

		/// <summary>
		/// 指定フレームまたはラベルへ移動して再生を開始
		/// </summary>
		/// <param name="key"></param>
		public void GotoAndPlay(string key)
		{
			CurrentMovie.GotoAndPlay(key);
		}

		/// <summary>
		/// 指定フレームへ移動して停止
		/// </summary>
		/// <param name="frame"></param>
		public void GotoAndStop(int frame)
		{
			CurrentMovie.GotoAndStop(frame);
		}

		/// <summary>
		/// 指定フレームまたはラベルへ移動して停止
		/// </summary>
		/// <param name="key"></param>
		public void GotoAndStop(string key)
		{
			CurrentMovie.GotoAndStop(key);
		}

		public void OnSetVisible(bool value)
		{
			CurrentMovie.SetVisible(value);
		}

		CanvasGroup canvasGroup = null;
		public void SetRayCast(bool isRayCast)
		{
			// The CanvasGroup is added on first use and reused afterwards.
			if (this.canvasGroup == null) this.canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
			this.canvasGroup.blocksRaycasts = isRayCast;
		}

		public void OnSetBlendMode(string blendMode)
		{
			CurrentMovie.blendMode = (int)GetBlendMode(blendMode);
		}

		public void OnSetAlpha(float alpha)
		{
			// GetComponentsInChildren includes this object, so alpha is set here and on every
			// LWFPlayer below it.
			var layers = GetComponentsInChildren<LWFPlayer>();
			foreach (var layer in layers)
				layer.CurrentMovie.alpha = alpha;
		}

		public static string[] GetMovieLinkageNames(string path)
		{
			// Returns null when the shared cache cannot load the data or it fails its check. Each
			// name is found by mapping the movie id to a string index in the string table.
			var cache = ResourceCache.SharedInstance();
			var data = cache.LoadLWFData(path);
			if (data == null || !data.Check())
			{
				return null;
			}
			return Array.ConvertAll<LWF.Format.MovieLinkage, string>(data.movieLinkages, movieLinkage => {
				return data.strings[data.movieLinkageNameMap[movieLinkage.movieId]];
			});

		}

		public static LWF.Format.Constant GetBlendMode(string blendMode)
		{
			switch (blendMode)
			{
				case "normal":
					return LWF.Format.Constant.BLEND_MODE_NORMAL;
				case "layer":
					return LWF.Format.Constant.BLEND_MODE_LAYER;
				case "multiply":
					return LWF.Format.Constant.BLEND_MODE_MULTIPLY;
				case "screen":
					return LWF.Format.Constant.BLEND_MODE_SCREEN;
				case "add":
					return LWF.Format.Constant.BLEND_MODE_ADD;
				case "subtract":
					return LWF.Format.Constant.BLEND_MODE_SUBTRACT;
				case "alpha":
					// "alpha" maps to the mask blend mode, and any unknown name falls back to
					// normal.
					return LWF.Format.Constant.BLEND_MODE_MASK;
				case "erase":
					return LWF.Format.Constant.BLEND_MODE_ERASE;
				default:
					return LWF.Format.Constant.BLEND_MODE_NORMAL;
			}
		}
	}
}
