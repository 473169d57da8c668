namespace Quavibex.Models
{
	public class Poster
	{

		#region メンバ変数

		/// <summary>
		/// The poster identifier.
		/// </summary>
		public string posterId;

		/// <summary>
		/// The URL.
		/// </summary>
		public string url;

		/// <summary>
		/// The image URL.
		/// </summary>
		public string imageUrl;

		/// <summary>
		/// The hash.
		/// </summary>
		public string hash;

		#endregion



		#region コンストラクタ

		/// <summary>
		/// Initializes a new instance of the <see cref="Quavibex.Models.Poster"/> class.
		/// </summary>
		/// <param name="jsonDictionary">Json dictionary.</param>
		public Poster(JsonDictionary jsonDictionary)
		{
			// A null dictionary leaves all four fields null. Otherwise each absent key becomes an
			// empty string, so null means no dictionary was given.
			if (jsonDictionary == null) {
				return;
			}

			posterId = jsonDictionary.GetValue("poster_id", string.Empty);
			url = jsonDictionary.GetValue("url", string.Empty);
			imageUrl = jsonDictionary.GetValue("image_url", string.Empty);
			hash = jsonDictionary.GetValue("hash", string.Empty);
		}

		#endregion

	}
}
