/*
 * Runs a Unity WWW download or form post as a coroutine on the observed MonoBehaviour, with an
 * optional stall timeout, retries and hash-versioned caching. The full Request overload stores the
 * url, callbacks and limits, then starts RequestCoroutine. That coroutine builds the WWW, polls it
 * each frame, and calls at most one of OnSuccess, OnFail or OnTimeout unless it starts a retry.
 * Dispose releases the WWW and detaches the MonoBehaviour.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavibex;
 

public class WWWRequest : IDisposable
{
	private bool disposed = false;
	private WWWForm wwwForm;
	private int retry;
	
	public WWWRequest (MonoBehaviour monoBehaviour)
	{
		this.ObserveObject = monoBehaviour;
		this.Url = string.Empty;
		this.Headers = new Dictionary<string, string>();
		wwwForm = new WWWForm();
		
		// -1 disables the timeout, because the coroutine only checks Timeout when it is above
		// zero.
		Timeout = -1;
		
		this.disposed = false;
		hash = null;
	}
	
	public MonoBehaviour ObserveObject { get; set;}
	
	public string Url { get; set; }
	public Dictionary<string, string> Headers { get;set; }
	public float Timeout { get;set; }
	public int RetryCount { get;set; }
	public LoadedDelegate<WWW> OnSuccess { private get; set; }
	public LoadedDelegate<WWW> OnFail { private get; set; }
	public LoadedDelegate<WWW> OnTimeout { private get; set; }
	public LoadDisposeDelegate OnDisposed { private get; set; }
	
	public float Progress {
		get {
			return (Www != null) ? Www.progress : 0;
		}
	}
	
	public WWW Www { get; private set; }
	public Hash128? hash { get; set; }
	
	public bool isDone {
		get {
			// After Dispose the request reports done. Before any Request it reports not done.
			return disposed ? true : ( ( Www != null ) ? Www.isDone : false );
		}
	}
	
	public bool isRequested {
		get {
			return Www != null;
		}
	}
	
	public void Request ()
	{
		ObserveObject.StartCoroutine (RequestCoroutine (Url));
	}
	
	public void Request (
		string url,
		LoadedDelegate<WWW> onSuccess = null,
		LoadedDelegate<WWW> onFail = null,
		float timeout = -1,
		Hash128? hash = null,
		LoadedDelegate<WWW> onTimeout = null,
		int retryCount = 0
	) {
		this.Url = url;
		this.OnSuccess = onSuccess;
		this.OnFail = onFail;
		this.OnTimeout = onTimeout;
		Timeout = timeout;
		// Only this overload resets retry, so retries started through the parameterless Request
		// keep counting toward RetryCount.
		retry = 0;
		RetryCount = retryCount;
		this.hash = hash;
		
		Request ();
	}
	
	public void Dispose ()
	{
		if (Www != null && !disposed) {
			Www.Dispose ();
			disposed = true;
			
			ObserveObject = null;
		}
	}
	
	IEnumerator RequestCoroutine (string url)
	{
		// Form headers overwrite any same-named entries already in Headers.
		if (wwwForm.data.Length > 0) {
			foreach (var item in wwwForm.headers) {
				Headers [item.Key] = item.Value;
			}
			this.Www = new WWW (url, wwwForm.data, Headers);
		} else {
			if (hash != null) {
				string[] filenameArr = url.Split (new char[]{ '/' });
				string[] filenameExtArr = filenameArr [filenameArr.Length - 1].Split (new char[]{ '.' });
				if (filenameExtArr.Length >= 2) {
					filenameExtArr [filenameExtArr.Length - 2] += "_" + hash.Value.ToString ();
					filenameArr [filenameArr.Length - 1] = string.Empty;
					
					url = string.Join ("/", filenameArr) + string.Join (".", filenameExtArr);
				} else {
					url += "_" + hash.ToString ();
				}
				this.Www = WWW.LoadFromCacheOrDownload (url, hash.Value);
			} else {
				this.Www = new WWW (url, null, Headers);
			}
		}
		bool isTimeout = false;
		float loadStartTime = Time.time;
		float currentProgress = Www.progress;
		// The timeout measures time without progress: each progress change restarts the clock, so
		// a slow but moving download never times out.
		while (!Www.isDone) {
			if (currentProgress != Www.progress) {
				loadStartTime = Time.time;
				currentProgress = Www.progress;
			}
			if (Timeout > 0 && Time.time - loadStartTime > Timeout) {
				isTimeout = true;
				break;
			}
			yield return null;
		}
		
		if (Www.isDone && string.IsNullOrEmpty (Www.error)) {
			if (OnSuccess != null) {
				OnSuccess (Www);
			}
		} else {
			if (isTimeout) {
				ErrorService.Instance.SendReport (-1004);
			}
			// Example: RetryCount 2 allows three attempts. Each retry waits one second, disposes
			// the failed WWW, restarts through Request and ends this coroutine without calling any
			// callback.
			if (RetryCount > 0 && retry < RetryCount) {
				yield return new WaitForSeconds (1f);
				Www.Dispose ();
				Www = null;
				retry++;
				this.Request ();
				yield break;
			}
			if (isTimeout) {
				if (OnTimeout != null) {
					OnTimeout (Www);
				}
			} else {
				if (OnFail != null) {
					OnFail (Www);
				}
			}
		}
	}
}
