/*
 * Defines the read-only view of an HTTP response: the success flag, error text, body as text and
 * bytes, size, headers and status code.
 */
using System.Collections.Generic;
using System.Net;

namespace Quavibex
{
    public abstract class HttpResponse
    {
        public abstract bool success { get; }
        public abstract string error { get; }
        public abstract string text { get; }
        public abstract byte[] bytes { get; }
        public abstract int size { get; }
        public abstract Dictionary<string, string> headers { get; }
        public abstract HttpStatusCode statusCode { get; }
    }
}
