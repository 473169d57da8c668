// Stand-in for LWF's Object and Movie: a movie clip of an LWF instance, with its frame, play
// state, child movies and event handlers. Each frame a playing movie moves on one frame (after
// the last it starts again at frame 1, as Flash loops) and fires "update" and "enterFrame";
// each render fires "render". Attached movies fire "load" and "postLoad" when attached and
// "unload" when detached.
using System;
using System.Collections.Generic;

namespace LWF
{
	public class Object : global::LWF.LWF.Object
	{
		internal Object(LWF lwf) { this.lwf = lwf; }

		public LWF lwf { get; private set; }
	}

	public class Movie : Object, global::LWF.LWF.Movie
	{
		readonly Dictionary<string, List<Action<Movie>>> m_handlers = new Dictionary<string, List<Action<Movie>>>();
		readonly List<Movie> m_children = new List<Movie>();
		Movie m_parent;
		bool m_playing = true;

		internal Movie(LWF lwf, string name) : base(lwf)
		{
			this.name = name;
			totalFrames = lwf.data.movieFrames;
			currentFrame = 1;
		}

		public string name { get; private set; }
		public string attachName { get; private set; }
		public string linkageName { get; private set; }
		public int currentFrame { get; private set; }
		public int totalFrames { get; private set; }
		public bool visible { get; private set; } = true;
		public float alpha { get; set; } = 1f;
		public int blendMode { get; set; }
		public float x { get; private set; }
		public float y { get; private set; }

		// Playing --------------------------------------------------------------
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void GotoAndPlay(int frameNo) { GotoFrame(frameNo); Play(); }
		public void GotoAndPlay(string label) { GotoAndPlay(FrameOf(label)); }
		public void GotoAndStop(int frameNo) { GotoFrame(frameNo); Stop(); }
		public void GotoAndStop(string label) { GotoAndStop(FrameOf(label)); }
		public void SetVisible(bool visible) { this.visible = visible; }
		public void MoveTo(float x, float y) { this.x = x; this.y = y; }

		void GotoFrame(int frameNo) { currentFrame = Math.Max(1, Math.Min(frameNo, totalFrames)); }

		// The blank data has no frame labels: a label is taken to mark the first frame.
		int FrameOf(string label) { return 1; }

		// Events ---------------------------------------------------------------
		public void AddEventHandler(string eventName, Action<Movie> eventHandler)
		{
			List<Action<Movie>> list;
			if (!m_handlers.TryGetValue(eventName, out list)) m_handlers[eventName] = list = new List<Action<Movie>>();
			list.Add(eventHandler);
		}

		public void ClearEventHandler(string eventName) { m_handlers.Remove(eventName); }

		void Fire(string eventName)
		{
			List<Action<Movie>> list;
			if (!m_handlers.TryGetValue(eventName, out list)) return;
			foreach (var handler in list.ToArray()) handler(this);
		}

		internal void Advance()
		{
			if (m_playing) currentFrame = currentFrame >= totalFrames ? 1 : currentFrame + 1;
			Fire("update");
			Fire("enterFrame");
			foreach (var child in m_children.ToArray()) if (child.m_parent == this) child.Advance();
		}

		internal void Render()
		{
			Fire("render");
			foreach (var child in m_children.ToArray()) if (child.m_parent == this) child.Render();
		}

		// Child movies -----------------------------------------------------------
		public Movie AttachMovie(string linkageName, string attachName, int attachDepth = -1, bool reorder = false,
			Action<Movie> load = null, Action<Movie> postLoad = null, Action<Movie> unload = null,
			Action<Movie> enterFrame = null, Action<Movie> update = null, Action<Movie> render = null)
		{
			if (string.IsNullOrEmpty(linkageName)) return null;
			DetachMovie(attachName);
			var movie = new Movie(lwf, attachName) { attachName = attachName, linkageName = linkageName, m_parent = this };
			m_children.Add(movie);
			if (load != null) movie.AddEventHandler("load", load);
			if (postLoad != null) movie.AddEventHandler("postLoad", postLoad);
			if (unload != null) movie.AddEventHandler("unload", unload);
			if (enterFrame != null) movie.AddEventHandler("enterFrame", enterFrame);
			if (update != null) movie.AddEventHandler("update", update);
			if (render != null) movie.AddEventHandler("render", render);
			movie.Fire("load");
			movie.Fire("postLoad");
			return movie;
		}

		/// <summary>Detaches the movie attached here under that name; called on an attached movie with its own name, detaches that movie.</summary>
		public void DetachMovie(string attachName)
		{
			var movie = m_children.Find(m => m.attachName != null && m.attachName == attachName);
			if (movie == null) {
				if (m_parent != null && this.attachName != null && this.attachName == attachName) m_parent.DetachMovie(attachName);
				return;
			}
			m_children.Remove(movie);
			movie.m_parent = null;
			movie.Fire("unload");
		}

		/// <summary>
		/// The child movie with that instance name (searching the whole subtree when recursive).
		/// The blank data holds every instance the game asks for: one not met yet is made here.
		/// </summary>
		public Movie SearchMovieInstance(string instanceName, bool recursive = false)
		{
			var found = Find(instanceName, recursive);
			if (found != null) return found;
			found = new Movie(lwf, instanceName) { m_parent = this };
			m_children.Add(found);
			return found;
		}

		Movie Find(string instanceName, bool recursive)
		{
			foreach (var child in m_children) if (child.name == instanceName) return child;
			if (!recursive) return null;
			foreach (var child in m_children) {
				var found = child.Find(instanceName, true);
				if (found != null) return found;
			}
			return null;
		}
	}
}
