/*
 * Serves localized strings from a CSV that Start loads asynchronously. The first row is the
 * header; every later cell is stored under its column header and its row's first cell joined by
 * "@". Text looks entries up by id and the current language code, and SwitchLanguage changes that
 * code and refreshes every TextSetter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
	public class LanguageService : SingletonComponent<LanguageService> 
	{
		public readonly string[] LANGUAGE_LSIT = new string[] {
			"jp",
			"en"
		};

		[SerializeField]
		private int nativeLanguage = 0;

		private TextAsset rawData;
		private Dictionary<string, string> datas = new Dictionary<string, string>();

		public bool LoadedLanguage { get { return rawData != null; } }
		
		/// <summary>
		/// A value of 0 gives "jp" and 1 gives "en"; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		public string NativeString { get { return LANGUAGE_LSIT [ nativeLanguage ]; } }

		public string Text(string id)
		{
			string key = id + "@" + NativeString;
			if ( !datas.ContainsKey( key ) ) {
				// A missing key returns a visible message instead of throwing, and every lookup
				// returns that message until the CSV has loaded.
				return "!key [" + key + "] is not exist" ;
			}
			return datas [ id + "@" + NativeString ];
		}

		protected override void OnInitialize()
		{
		}

		private void Start()
		{
			SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<TextAsset>( "Language/LanguageList.csv", ( TextAsset textAsset ) => 
			{
				if ( textAsset == null ) {
					return;
				}

				rawData = textAsset;
				var insts = CSVHelper.Parse( textAsset.text );
				if( insts == null || insts.Count() == 0 ) {
					return;
				}
				// ここでヘッダー作成
				var header = insts.First();
				insts.RemoveAt( 0 );

				foreach( var records in insts ) {
					for ( int langIndex = 1; langIndex < records.Length; langIndex++ ) {
						// Dictionary.Add throws on a repeated key, so each pair of header and
						// first cell must be unique.
						datas.Add( header[ langIndex ] + "@" + records[0] , records[langIndex] );
					}
				}

			}, BundleCacheLevel.MIN, true );
		}

		public void SwitchLanguage(int language)
		{
			nativeLanguage = language;

			var inst = FindObjectsOfType(typeof(TextSetter)) as TextSetter[];
			foreach (var item in inst)
			{
				item.UpdateText();
			}
		}
	}
}
