/*
 * Runs an HTTP request on Unity's WWW class and polls it once per frame. The request counts as
 * stalled when its progress does not change for longer than timeout seconds. On a stall it is
 * marked as timed out and its WWW is dropped, so OnResponse passes null to HttpWebResponse, which
 * reports that as a timeout error. OnResponse clears the field when it hands the WWW over.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Collections.Generic;

namespace Quavibex
{
    public class HttpWebRequest : HttpRequest
    {
        protected WWW m_www;
        protected float m_progress;

        public override float progress
        {
            get
            {
                return m_progress;
            }
        }

        protected virtual WWW GetWWW()
        {
            return new WWW(url, postData, headers);
        }

        protected override void OnStop()
        {
            if (m_www != null)
            {
                m_www = null;
            }
        }

        protected virtual void OnTimeout()
        {
            if (m_www != null)
            {
                isTimeout = true;
                OnStop();
            }
        }

        protected override IEnumerator OnRequest()
        {
            m_www = GetWWW();
            var latesttime = Time.time;
            m_progress = m_www.progress;
            while (m_www != null && !m_www.isDone)
            {
                if (progress != m_www.progress)
                {
                    latesttime = Time.time;
                    m_progress = m_www.progress;
                }
                // The timer measures time since the last change in progress, not since the start.
                // Example: with a timeout of 10 and progress stuck from t=3, the timeout fires on
                // the first frame after t=13.
                if (Time.time - latesttime > timeout)
                {
                    OnTimeout();
                    yield break;
                }
                yield return null;
            }
        }

        protected override HttpResponse OnResponse()
        {
            var www = m_www;
            m_www = null;
            return new HttpWebResponse(www);
        }
    }
}
