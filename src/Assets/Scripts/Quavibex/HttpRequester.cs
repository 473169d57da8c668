/*
 * Queues HTTP requests, sends them through coroutines under a cap on concurrent connections, and
 * delivers their results from the main loop. Add registers a request once, in the NONE state. On
 * each Update, CallRequests starts as many NONE contexts as there are free slots, and each one
 * runs CallRequest, which repeats the request while it times out, is retryable and has retries
 * left. CallResponses then fires the success or failure handler for RECEIVED contexts and removes
 * them. Remove and Terminate stop any running coroutine before they drop a context.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
    public class HttpRequester : SingletonComponent<HttpRequester>
    {
        /// <summary>
        /// Pairs a request with its lifecycle state and the coroutine running it, so that Remove
        /// can stop that coroutine.
        /// </summary>
        private class RequestContext
        {
            public HttpRequest request;
            public RequestState state;
            public Coroutine coroutine;
        }

        /// <summary>
        /// States move NONE, then REQUESTING, then RECEIVED. Only NONE contexts get started, and
        /// only RECEIVED ones get their handlers called.
        /// </summary>
        private enum RequestState
        {
            NONE,
            REQUESTING,
            RECEIVED,
        }

        /// <summary>
        /// Zero or negative means no limit, because CallRequests replaces it with int.MaxValue.
        /// </summary>
        public int maxConnections = 4;
        public int maxRetry;

        private List<RequestContext> m_contexts = new List<RequestContext>();

        public int requestCount { get { return m_contexts.Count; } }

        public void Terminate()
        {
            // Walks backwards because Remove deletes entries from m_contexts during the loop.
            for (int i = m_contexts.Count - 1; i >= 0; --i)
            {
                var context = m_contexts[i];
                Remove(context.request);
            }
        }

        public void Add(HttpRequest request)
        {
            // Adding the same request instance again is ignored while it is still tracked.
            var exsist = m_contexts.FindAll(i => i.request == request);
            if (exsist.Count > 0)
                return;
            var context = new RequestContext();
            context.request = request;
            context.state = RequestState.NONE;
            context.coroutine = null;
            m_contexts.Add(context);
        }

        public void Remove(HttpRequest request)
        {
            var contexts = m_contexts.FindAll(i => i.request == request);
            if (contexts.Count == 0)
                return;
            var context = contexts[0];
            if (context == null)
                return;
            // The coroutine is stopped first, so that CallRequest cannot go on updating a context
            // that has been detached.
            if (context.coroutine != null)
                StopCoroutine(context.coroutine);
            context.request = null;
            context.coroutine = null;
            m_contexts.Remove(context);
        }

        public void CallRequests()
        {
            var maxcon = maxConnections > 0 ? maxConnections : int.MaxValue;
            var requesting = 0;
            for (int i = 0; i < m_contexts.Count; ++i)
                if (m_contexts[i].state == RequestState.REQUESTING)
                    requesting++;
            // Example: with maxConnections 4 and one context REQUESTING, three slots are free, so
            // at most three NONE contexts start on this call.
            var avaliableCon = Mathf.Max(maxcon - requesting, 0);
            if (avaliableCon <= 0)
                return;
            var count = 0;
            for (int i = 0; i < m_contexts.Count; ++i)
            {
                var context = m_contexts[i];
                if (context.state != RequestState.NONE)
                    continue;
                context.coroutine = StartCoroutine(CallRequest(context));
                count++;
                if (count >= avaliableCon)
                    break;
            }
        }

        private IEnumerator CallRequest(RequestContext context)
        {
            context.state = RequestState.REQUESTING;
            // If retryCount starts at 0 the request is never sent, and the context goes straight
            // to RECEIVED. Example: retryCount 3 with a timeout every time gives three attempts,
            // as the count drops 2, 1, 0 and then the loop breaks.
            while (context.request.retryCount > 0)
            {
                yield return StartCoroutine(context.request.CallRequest());
                // A request that is not retryable, or that ends without a timeout, stops after its
                // first attempt.
                if (!context.request.retryable)
                    break;
                if (!context.request.isTimeout)
                    break;
                context.request.retryCount--;
                if (context.request.retryCount <= 0)
                    break;
            }
            // Marking the context RECEIVED is what lets CallResponses pick it up.
            context.state = RequestState.RECEIVED;
            context.coroutine = null;
        }

        private void CallResponses()
        {
            for (int i = 0; i < m_contexts.Count; ++i)
            {
                var context = m_contexts[i];
                if (context.state == RequestState.RECEIVED)
                {
                    CallResponse(context);
                    Remove(context.request);
                }
            }
        }

        private void CallResponse(RequestContext context)
        {
            // The request builds its own response object. Its success flag picks onSucceeded or
            // onFailed, and a handler that is null is skipped.
            var response = context.request.CallResponse();
            if (response.success)
            {
                if (context.request.onSucceeded != null)
                    context.request.onSucceeded(context.request, response);
            }
            else
            {
                if (context.request.onFailed != null)
                    context.request.onFailed(context.request, response);
            }
        }

        void Update()
        {
            // New requests are started before finished ones are dispatched within the same frame.
            CallRequests();
            CallResponses();
        }
    }
}
