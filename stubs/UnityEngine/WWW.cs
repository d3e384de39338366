// Stand-in for the engine's WWW: a real HTTP request (a POST when it has post data) that a
// coroutine can wait for with `yield return www`; error is null on success.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests time out after 20 seconds, whereas Unity's WWW has no timeout of its own.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly Task _request;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            _request = Send(url, postData, headers);
        }

        public string url { get; private set; }

        public string text { get; private set; }

        public string error { get; private set; }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        private async Task Send(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                {
                    text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        /// <summary>The frames are simulated faster than a request takes, so a waiting coroutine blocks until it is done.</summary>
        internal void WaitUntilDone()
        {
            _request.Wait(TimeSpan.FromSeconds(30));
            if (!_request.IsCompleted && error == null)
            {
                error = "Request timeout";
            }
        }

        /// <summary>
        /// Does nothing, so a running request goes on, whereas Unity's Dispose aborts it and frees
        /// its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
