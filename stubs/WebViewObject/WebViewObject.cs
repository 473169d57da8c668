// Stand-in for unity-webview's WebViewObject: a native web view over the game. There is no
// browser: it keeps the page it was asked to show and whether it is visible (the callback,
// transparency and user agent given to Init change nothing: the page's messages reach the
// game by SendMessage, which the host sends).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visibility { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "") { }

	public void LoadURL(string url) { this.url = url; }
	public void SetVisibility(bool v) { visibility = v; }
}
