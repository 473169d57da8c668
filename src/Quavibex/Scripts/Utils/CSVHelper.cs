/*
 * Reads and writes simple comma-separated text. Parse splits each line at every comma, with no
 * handling of quotes or escapes. Load and LoadFromEmbed pass it text from a file or a Resources
 * TextAsset, and return an empty list if anything throws. Save writes each row's values joined by
 * commas. The two LoadCoroutine overloads only wait until a WWW or UnityWebRequest finishes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using UnityEngine.Networking;
using System.Collections;

namespace Quavibex
{
	public static class CSVHelper
	{
		/// <summary>
		/// CSVテキストをパースして文字列リストにして返す
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static List<string[]> Parse(string text)
		{
			var list = new List<string[]>();
			//CSVから1行ずつ値を読み込む
			using (StringReader reader = new StringReader(text))
			{
				// A final newline adds no empty row, because Peek returns -1 once all text has
				// been read.
				while (reader.Peek() > -1)
				{ //テキストの最後(-1)まで、1行ずつ読み込みをして行う
					string line = reader.ReadLine(); //1行ずつ読み込み
					list.Add(line.Split(',')); //CSVは','区切りなので、','ごとに文字列を分けた配列を1要素として配列に追加する。
				}
			}

			return list;
		}

		/// <summary>
		/// CSVファイルから文字列リストにして返す
		/// </summary>
		/// <param name="file_path"></param>
		/// <returns></returns>
		public static List<string[]> Load(string file_path)
		{
			try
			{
				using (StreamReader reader = new StreamReader(file_path))
				{
					return Parse(reader.ReadToEnd());
				}
			}
			catch
			{
				return new List<string[]>();
			}
		}

		/// <summary>
		/// エンベッドからCSVを読み込む
		/// </summary>
		/// <param name="assetPath"></param>
		/// <returns></returns>
		public static List<string[]> LoadFromEmbed(string assetPath)
		{
			// If no asset is found, t is null, so reading t.text throws inside the try and an
			// empty list is returned.
			var t = Resources.Load<TextAsset>(assetPath);
			try
			{
				return Parse(t.text);
			}
			catch
			{
				return new List<string[]>();
			}
		}

		public static IEnumerator LoadCoroutine(WWW www)
		{
			while (!www.isDone)
			{
				yield return null;
			}
		}
		public static IEnumerator LoadCoroutine(UnityWebRequest webReq)
		{
			// Starts the request, then yields one frame at a time until the operation reports
			// done.
			AsyncOperation op = webReq.Send();
			while (!op.isDone)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 内容をCSVで保存する
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="file_path"></param>
		public static void Save(List<object[]> datas, string file_path)
		{
			FileInfo fi = new FileInfo(file_path);
			using (StreamWriter sw = fi.CreateText())
			{
				foreach (var data in datas)
				{
					sw.WriteLine(string.Join(",", data.Select(i => i.ToString()).ToArray()));
				}
			}
		}
	}
}
