/*
 * Copies the outcome of a finished WWW into plain fields and then disposes the WWW, so the
 * response outlives it. A null WWW, which HttpWebRequest passes after a timeout, gives the error
 * "timeout" and no body. Headers and status code are not supported and throw
 * NotSupportedException.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections.Generic;

namespace Quavibex
{
    public class HttpWebResponse : HttpResponse
    {
        protected string m_error;
        protected string m_text;
        protected byte[] m_bytes;
        protected int m_size;

        public HttpWebResponse(WWW www)
        {
            if (www == null)
            {
                m_error = "timeout";
                return;
            }
            m_error = www.error;
            // Size is read only on success. When an error is present m_size stays 0, so text and
            // bytes stay null, and the same holds for a successful empty body.
            if (success)
                m_size = www.size;
            if (m_size > 0)
            {
                m_text = www.text;
                m_bytes = www.bytes;
            }
            // Disposing here frees the WWW, so the response depends only on the copied fields
            // afterwards.
            www.Dispose();
            www = null;
        }

        ~HttpWebResponse()
        {
        }

        public override bool success
        {
            get
            {
                // Success depends only on the error being null or empty, so the "timeout" case
                // counts as a failure.
                return string.IsNullOrEmpty(error);
            }
        }

        public override string error
        {
            get
            {
                return m_error;
            }
        }

        public override string text
        {
            get
            {
                return m_text;
            }
        }

        public override byte[] bytes
        {
            get
            {
                return m_bytes;
            }
        }

        public override int size
        {
            get
            {
                return m_size;
            }
        }

        public override Dictionary<string, string> headers
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public override HttpStatusCode statusCode
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
