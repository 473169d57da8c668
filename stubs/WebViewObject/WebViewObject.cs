// Stand-in for unity-webview's WebViewObject: a native web view over the game. There is no
// browser: it keeps the page it was asked to show and whether it is visible (transparency and
// user agent change nothing). The page talks back to the game through the callback given to
// Init; CallFromJS is where such a message arrives (the host may call it to act as the page).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_callback;

	public string url { get; private set; }
	public bool visibility { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "")
	{
		m_callback = cb;
	}

	public void LoadURL(string url) { this.url = url; }
	public void SetVisibility(bool v) { visibility = v; }

	public void CallFromJS(string message)
	{
		if (m_callback != null) m_callback(message);
	}
}
