// Stand-in for LWF, the player of Flash animations exported as LWF data: an LWF instance plays
// the movies of one data file. Nothing is drawn; the movies step through their frames on the
// engine's frame loop (see LWFObject) and fire the events the game waits on.
using System;
using System.Collections.Generic;

namespace LWF
{
	public class LWF
	{
		// Where a file says `using LWF;` inside its namespace block, `LWF.Movie` and `LWF.Object`
		// name these nested types (the class LWF, not the namespace). Every movie is both.
		public interface Object
		{
			global::LWF.LWF lwf { get; }
		}
		public interface Movie : Object
		{
			void GotoAndStop(string label);
		}

		double m_frameTime;

		public LWF(Data data)
		{
			this.data = data;
			_root = new global::LWF.Movie(this, "_root");
		}

		public Data data { get; private set; }
		public global::LWF.Movie _root { get; private set; }
		public bool interactive { get; set; } = true;

		public global::LWF.Movie SearchMovieInstance(string instanceName)
		{
			return _root.SearchMovieInstance(instanceName, true);
		}

		/// <summary>Runs the movies for the given time: whole frames at the data's frame rate, then one render.</summary>
		public void Exec(float deltaTime)
		{
			m_frameTime += deltaTime * data.frameRate;
			while (m_frameTime > 0.999) {
				m_frameTime -= 1.0;
				_root.Advance();
			}
			_root.Render();
		}
	}

	// LWF data. The game's files are not here: a blank file stands for each, with no linkages or
	// labels listed, 30 frames a second, and every movie in it 180 frames (six seconds) long.
	public class Data
	{
		public const int BlankFrameRate = 30;
		public const int BlankMovieFrames = 180;

		public Data(string name) { this.name = name; }

		public string name;
		public int frameRate = BlankFrameRate;
		public int movieFrames = BlankMovieFrames;
		public string[] strings = new string[0];
		public Format.MovieLinkage[] movieLinkages = new Format.MovieLinkage[0];
		public int[] movieLinkageNameMap = new int[0];

		public bool Check()
		{
			if (frameRate <= 0 || movieFrames <= 0 || movieLinkageNameMap.Length < movieLinkages.Length) return false;
			foreach (var linkage in movieLinkages) {
				if (linkage.movieId < 0 || linkage.movieId >= movieLinkageNameMap.Length) return false;
				var s = movieLinkageNameMap[linkage.movieId];
				if (s < 0 || s >= strings.Length) return false;
			}
			return true;
		}
	}

	// Colour multiplied into and added to what a movie draws.
	public class ColorTransform
	{
		public float multiRed, multiGreen, multiBlue, multiAlpha;
		public float addRed, addGreen, addBlue, addAlpha;

		public ColorTransform(float multiRed = 1f, float multiGreen = 1f, float multiBlue = 1f, float multiAlpha = 1f, float addRed = 0f, float addGreen = 0f, float addBlue = 0f, float addAlpha = 0f)
		{
			this.multiRed = multiRed; this.multiGreen = multiGreen; this.multiBlue = multiBlue; this.multiAlpha = multiAlpha;
			this.addRed = addRed; this.addGreen = addGreen; this.addBlue = addBlue; this.addAlpha = addAlpha;
		}
	}
}

namespace LWF.Format
{
	public enum Constant
	{
		BLEND_MODE_NORMAL,
		BLEND_MODE_ADD,
		BLEND_MODE_LAYER,
		BLEND_MODE_ERASE,
		BLEND_MODE_MASK,
		BLEND_MODE_MULTIPLY,
		BLEND_MODE_SCREEN,
		BLEND_MODE_SUBTRACT,

		BlendModeNormal = BLEND_MODE_NORMAL,
		BlendModeAdd = BLEND_MODE_ADD,
		BlendModeLayer = BLEND_MODE_LAYER,
		BlendModeErase = BLEND_MODE_ERASE,
		BlendModeAlpha = BLEND_MODE_MASK,
		BlendModeMultiply = BLEND_MODE_MULTIPLY,
		BlendModeScreen = BLEND_MODE_SCREEN,
		BlendModeSubtract = BLEND_MODE_SUBTRACT,
	}

	// A movie that the data exports under a linkage name (its name is
	// strings[movieLinkageNameMap[movieId]]).
	public class MovieLinkage
	{
		public int movieId;
	}
}
