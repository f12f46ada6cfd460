// Plain stand-in for Unity's WWW: reads a file:// address, or an http:// one with HttpClient.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone => true;

        /// <summary>Reads the whole address at once; a failed read leaves text empty and sets error.</summary>
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://"))
                    text = File.ReadAllText(new Uri(url).LocalPath);
                else
                    using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                        text = http.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}
