// Stand-in for the native dialog plugin that shows an OS alert (DialogManager). There is no
// device: the dialog's message goes to the log and its submit button is pressed on the next
// frame, as the player would have to do to go on.
using System;
using System.Collections;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	static DialogManager s_instance;
	string m_decide = "OK", m_cancel = "Cancel", m_close = "Close";

	public static DialogManager Instance
	{
		get {
			if (s_instance == null) {
				var go = new GameObject("DialogManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<DialogManager>();
			}
			return s_instance;
		}
	}

	public void SetLabel(string decide, string cancel, string close)
	{
		m_decide = decide;
		m_cancel = cancel;
		m_close = close;
	}

	public void ShowSubmitDialog(string message, Action<bool> callback)
	{
		Debug.Log("Dialog: " + message + " [" + m_close + "]");
		StartCoroutine(Submit(callback));
	}

	IEnumerator Submit(Action<bool> callback)
	{
		yield return null;
		callback(true);
	}
}
