// Stand-in for the Unity player host: it builds the boot scene (a root GameObject "Engine"
// carrying Quavibex.Engine, its serialized fields filled like any scene), runs frames, and lets
// a player look at the screen and touch it. The Player program and the tests both drive the
// game through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Quavibex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quavibex.Player
{
	public class Host
	{
		/// <summary>The address that the shipped settings asset names for the server.</summary>
		public const string SettingsServer = "http://127.0.0.1:8410";

		static string s_settings;

		int m_errorsShown;

		/// <summary>Starts a new run of the game: everything from an earlier run is destroyed.</summary>
		/// <param name="server">The server's address, when it isn't the settings asset's.</param>
		/// <param name="dataRoot">The device's storage (PlayerPrefs, saved guest account); a folder under the temp directory by default.</param>
		/// <param name="settingsFolder">A folder holding another settings asset (ConfigService.json).</param>
		public Host(string server = null, string dataRoot = null, string settingsFolder = null)
		{
			Frames.Reset();
			if (dataRoot != null) Application.DataRoot = dataRoot;
			s_settings = s_settings ?? Resources.SettingsFolder;
			Resources.SettingsFolder = settingsFolder ?? s_settings;
			typeof(ConfigService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Engine.IsFirst = true;
			if (server != null && server.TrimEnd('/') != SettingsServer) {
				var general = ConfigService.Instance.General;
				foreach (var f in general.GetType().GetFields().Where(f => f.FieldType == typeof(string))) {
					var value = (string)f.GetValue(general);
					if (value != null && value.StartsWith(SettingsServer)) f.SetValue(general, server.TrimEnd('/') + value.Substring(SettingsServer.Length));
				}
			}
			SceneManager.LoadScene("Engine");
		}

		/// <summary>
		/// Runs frames until nothing is loading or waiting on the server and the screen has settled
		/// (a clock counting down, h:mm:ss, doesn't keep it from settling), or the bound passes.
		/// Tweens that go on while the screen shows the same lines for 10 seconds are a loop (a rotating banner), not an animation to wait for.
		/// </summary>
		public void RunUntilIdle(float maxSeconds = 120f)
		{
			string last = null, lastLines = null;
			int stable = 0, looping = 0;
			var end = Time.realtimeSinceStartup + maxSeconds;
			while (Time.realtimeSinceStartup < end) {
				for (int i = 0; i < 10; i++) Frames.Step();
				var now = Regex.Replace(Screen(), @"\d+:\d\d(:\d\d)?", "#");
				var lines = string.Join("\n", now.Split('\n').OrderBy(l => l, StringComparer.Ordinal));
				stable = !Frames.NetworkBusy && !Animating() && now == last ? stable + 1 : 0;
				looping = !Frames.NetworkBusy && lines == lastLines ? looping + 1 : 0;
				last = now;
				lastLines = lines;
				if (stable >= 9 || looping >= 30) return;
			}
		}

		// A tween still running (an animation the player watches before the screen takes input).
		static bool Animating()
		{
			return Resources.FindObjectsOfTypeAll<Uween.Tween>().Any(t => t.isActiveAndEnabled && !t.IsComplete);
		}

		/// <summary>Runs the game for the given game time.</summary>
		public void Wait(float seconds) { Frames.Run(seconds); }

		/// <summary>The views on the screen now, and what each shows.</summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			foreach (var view in Views()) {
				sb.Append("== ").Append(view.name).Append('\n');
				Describe(view.transform, view.name, sb);
			}
			return sb.ToString();
		}

		/// <summary>Errors and exceptions the game logged since the last call.</summary>
		public IList<string> NewErrors()
		{
			var errors = UnityEngine.Debug.Errors.Skip(m_errorsShown).ToList();
			m_errorsShown += errors.Count;
			return errors;
		}

		// The views, and above them the tutorial's overlay (its guide's words and the guard a touch goes to) while one is open.
		static IEnumerable<MonoBehaviour> Views()
		{
			var views = Resources.FindObjectsOfTypeAll<ViewBase>().Where(v => v.gameObject.activeInHierarchy && v.gameObject.scene.IsValid() && v.GetComponentsInParent<ViewBase>().Last() == v);
			var tutorials = Resources.FindObjectsOfTypeAll<Quavibex.Tutorial.ModalTutorial>().Where(t => t.gameObject.activeInHierarchy && t.gameObject.scene.IsValid());
			return views.Cast<MonoBehaviour>().Concat(tutorials);
		}

		static void Describe(Transform t, string path, StringBuilder sb)
		{
			var go = t.gameObject;
			foreach (var c in go.GetComponents<Component>()) {
				switch (c) {
					case Text text when text.enabled && text.text != "": sb.Append(path).Append(": \"").Append(text.text.Replace("\n", "\\n")).Append("\"\n"); break;
					case Button button: sb.Append(path).Append(" [button]").Append(button.IsInteractable() ? "" : " [disabled]").Append('\n'); break;
					case Toggle toggle: sb.Append(path).Append(toggle.isOn ? " [toggle on]" : " [toggle off]").Append(toggle.IsInteractable() ? "" : " [disabled]").Append('\n'); break;
					case InputField input: sb.Append(path).Append(" [input] \"").Append(input.text).Append("\"\n"); break;
					case Dropdown dropdown: sb.Append(path).Append(" [dropdown \"").Append(dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "").Append("\" of ").Append(dropdown.options.Count).Append(']').Append(dropdown.IsInteractable() ? "" : " [disabled]").Append('\n'); break;
					case Slider slider: sb.Append(path).Append(" [slider ").Append(slider.value).Append('/').Append(slider.maxValue).Append("]\n"); break;
					case Image image when image.enabled && image.sprite != null: sb.Append(path).Append(" (").Append(image.sprite.name).Append(")\n"); break;
					case WebViewObject web when web.visibility: sb.Append(path).Append(" [web view] ").Append(web.url).Append('\n'); break;
				}
			}
			foreach (Transform child in t) {
				if (child.gameObject.activeSelf) Describe(child, path + "/" + child.name, sb);
			}
		}

		/// <summary>
		/// Touches the first active, interactable button whose label text or image (its sprite's name)
		/// equals the given text or whose path ends with it (else any active object whose path ends
		/// with it), through the handlers a touch reaches; "...#N" touches the Nth that matches. False
		/// when there is nothing to touch. The touch is at the given screen point (pixels from the
		/// bottom left), for the code that reads where the screen was touched.
		/// </summary>
		public bool Tap(string labelOrPath, Vector2 at = default) { return Hold(labelOrPath, 0f, at); }

		/// <summary>
		/// Touches as Tap does, keeping the finger down for the given game time before it is lifted
		/// (whileDown is called then, before the lift). Enter and exit reach every object from the one
		/// touched up to the root, as the input module sends them.
		/// </summary>
		public bool Hold(string labelOrPath, float seconds, Vector2 at = default, Action whileDown = null)
		{
			var target = Find(labelOrPath);
			if (target == null) return false;
			Frames.Press(at);
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, eligibleForClick = true, clickCount = 1 };
			data.pointerEnter = target;
			for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			Frames.Run(seconds);
			whileDown?.Invoke();
			ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
			for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			return true;
		}

		/// <summary>
		/// A message from the web page that hosts a WebGL build (its SendMessage): the method of the
		/// active object of that name is called with the text. False when there is no such object.
		/// </summary>
		public bool Send(string objectName, string method, string text)
		{
			var target = GameObject.Find(objectName);
			if (target == null) return false;
			target.SendMessage(method, text);
			return true;
		}

		/// <summary>Presses the device's back key (Escape).</summary>
		public void Back() { Frames.PressKey(KeyCode.Escape); }

		/// <summary>Enters text into the InputField whose path ends with the given path.</summary>
		public bool Type(string path, string text)
		{
			var input = Objects().Select(o => o.Key.GetComponents<InputField>().FirstOrDefault()).FirstOrDefault(i => i != null && Matches(PathOf(i.gameObject), path));
			if (input == null) return false;
			input.ActivateInputField();
			input.text = text;
			input.DeactivateInputField();
			return true;
		}

		/// <summary>Moves the Slider whose path ends with the given path to the value, as a drag would.</summary>
		public bool Slide(string path, float value)
		{
			var slider = Objects().Select(o => o.Key.GetComponents<Slider>().FirstOrDefault()).FirstOrDefault(s => s != null && s.IsInteractable() && Matches(PathOf(s.gameObject), path));
			if (slider == null) return false;
			slider.value = value;
			return true;
		}

		/// <summary>Picks an option of the Dropdown found as Tap finds what it touches ("PATH#N" the Nth): the option of that text, else the Nth (from 1).</summary>
		public bool Pick(string path, string option)
		{
			var dropdown = Find(path)?.GetComponents<Dropdown>().FirstOrDefault();
			if (dropdown == null || !dropdown.IsInteractable()) return false;
			var index = dropdown.options.FindIndex(o => o.text == option);
			if (index < 0 && int.TryParse(option, out index)) index--;
			if (index < 0 || index >= dropdown.options.Count) return false;
			dropdown.value = index;
			return true;
		}

		static bool Matches(string path, string end) { return path == end || path.EndsWith("/" + end); }
		static string PathOf(GameObject go) { return Objects().FirstOrDefault(o => o.Key == go).Value; }

		// Every active object under the views, with its path, in screen order (later views on top).
		// A modal view (one the ViewService gave its background) takes the touches meant for the views below it.
		static IEnumerable<KeyValuePair<GameObject, string>> Objects()
		{
			foreach (var view in Views().Reverse()) {
				foreach (var o in Walk(view.transform, view.name)) yield return o;
				if (view.transform.Find("BackgroundResource(Clone)") != null) yield break;
			}
		}

		static IEnumerable<KeyValuePair<GameObject, string>> Walk(Transform t, string path)
		{
			yield return new KeyValuePair<GameObject, string>(t.gameObject, path);
			foreach (Transform child in t) {
				if (!child.gameObject.activeSelf) continue;
				foreach (var o in Walk(child, path + "/" + child.name)) yield return o;
			}
		}

		// "LABEL-OR-PATH#N" names the Nth of the objects that match (objects of the same name in a list).
		static GameObject Find(string labelOrPath)
		{
			int n = 1, hash = labelOrPath.LastIndexOf('#');
			if (hash > 0 && int.TryParse(labelOrPath.Substring(hash + 1), out n)) labelOrPath = labelOrPath.Substring(0, hash); else n = 1;
			var objects = Objects().ToList();
			var buttons = objects.Where(o => {
				var button = o.Key.GetComponents<Selectable>().FirstOrDefault();
				if (button == null || !button.enabled || !button.IsInteractable()) return false;
				return Matches(o.Value, labelOrPath) || button.GetComponentsInChildren<Text>().Any(t => t.text == labelOrPath)
					|| button.GetComponentsInChildren<Image>().Any(i => i.enabled && i.sprite != null && i.sprite.name == labelOrPath);
			}).Select(o => o.Key).ToList();
			if (buttons.Count >= n) return buttons[n - 1];
			return objects.Where(o => Matches(o.Value, labelOrPath)).Select(o => o.Key).Skip(n - 1).FirstOrDefault();
		}
	}
}
