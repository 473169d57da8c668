/*
 * Keeps crash reports in a JSON array file under the persistent data path and uploads them later.
 * Write appends one report with a timestamp and device description by reading the whole file,
 * adding the entry and rewriting it. Read parses the file back into string dictionaries.
 * SendLogReport runs as a coroutine, posting each stored report once a guest login exists and
 * deleting the file only when no post failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;

namespace Quavibex
{
	public static class LogReport
	{
		private static string FilePath {
			get {
				return Application.persistentDataPath + "/crash.log";
			}
		}

		public static IEnumerator SendLogReport()
		{
			var errors = Read ();
			// Read returns null only when the file is missing; in that case nothing is sent and
			// the login wait is skipped.
			if (errors == null) {
				yield break;
			}

			// ゲストIDが取得できるまで待つ
			yield return new WaitWhile (() => {
				return string.IsNullOrEmpty (SingletonComponent<GuestService> .Instance.GuestId)
					|| string.IsNullOrEmpty (SingletonComponent<GuestService> .Instance.LoginToken);
			});

			var config = ConfigService.Instance;
			var url = PathHelper.Combine(config.General.AppUri, ConfigService.Instance.General.OSPlatformPath, "crash-report");

			// The error callback clears this flag. The loop then stops at that report and the file
			// is kept with every report in it. An empty list leaves the flag true and deletes the
			// file.
			bool delete = true;
			foreach (var err in errors) {
				var request = new HttpWebRequest ();
				var items = new Dictionary<string, object> () {
					{ "guest_id", SingletonComponent<GuestService> .Instance.GuestId },
					{ "login_token", SingletonComponent<GuestService> .Instance.LoginToken },
					{ "report", Json.Serialize (err) }
				};
				request.Post (url, items, null, (req, res) => {
					Debug.Log (res.text);
				}, (req, res) => {
					delete = false;
					Debug.Log (res.error);
				}).Request ();

				// Each post is awaited before the next one, so the delete flag is current when it
				// is checked.
				yield return new WaitWhile (() => {
					return !request.isDone;
				});

				if (!delete) {
					break;
				}
			}

			if (delete) {
				Delete();
			}
		}

		public static void Write(Dictionary<string, string> reportObject)
		{
			var list = Read () ?? new List<Dictionary<string, string>> ();

			// Keys are added to the caller's dictionary, so one that already holds create_at or
			// user_agent makes Dictionary.Add throw.
			reportObject.Add ("create_at", System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss"));
			var user_agent = Json.Serialize (new Dictionary<string, object> () {
				{ "os", Quavibex.Helpers.DeviceHelper.OperatingSystem },
				{ "device_type", Quavibex.Helpers.DeviceHelper.DeviceType },
				{ "device_model", Quavibex.Helpers.DeviceHelper.DeviceModel },
				{ "graphics_device", Quavibex.Helpers.DeviceHelper.GraphicsDevice },
				{ "processor_type", Quavibex.Helpers.DeviceHelper.ProcessorType },
				{ "graphics_memory", Quavibex.Helpers.DeviceHelper.GraphicsMemory },
				{ "system_memory", Quavibex.Helpers.DeviceHelper.SystemMemory },
			});
			reportObject.Add ("user_agent", user_agent);

			list.Add (reportObject);

			File.WriteAllText (FilePath, Json.Serialize (list));
		}

		public static List<Dictionary<string, string>> Read()
		{
			if (!File.Exists (FilePath)) {
				return null;
			}

			var content = File.ReadAllText (FilePath);
			JsonObject obj = Json.Deserialize (content);
			return obj.collection.Select (i => {
				return i.dictionary.Select<KeyValuePair<string,JsonObject>, KeyValuePair<string, JsonObject>>(j => {
					return j;
				}).ToDictionary (j => j.Key, k => k.Value.ToString ());
			}).ToList ();
		}

		public static void Delete()
		{
			File.Delete (FilePath);
		}
	}
}
