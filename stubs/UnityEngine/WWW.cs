// Stand-in for the engine's web requests (UnityEngine.WWW, WWWForm): real HTTP GET, and POST of a form, run in
// the background; a coroutine that yields one goes on when it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task task;

        public string url { get; private set; }
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }

        public bool isDone { get { return task.IsCompleted; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity's WWW, whose Dispose aborts a download
        /// still in progress and frees it; here the background request keeps running.
        /// </summary>
        public void Dispose() { }
    }
}
