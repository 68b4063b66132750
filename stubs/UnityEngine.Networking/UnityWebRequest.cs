// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through System.Net.Http, finished when Send returns.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// Each request times out after 15 seconds; Unity's UnityWebRequest has no timeout unless
        /// its timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isError { get { return isNetworkError; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest() { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            string value;
            return responseHeaders.TryGetValue(name, out value) ? value : null;
        }

        // The request runs to its end here, so the frame that yields on it goes on at once.
        public UnityWebRequestAsyncOperation Send()
        {
            // A second Send does not run the request again and returns another finished operation;
            // Unity throws InvalidOperationException when a request is sent twice.
            if (!isDone)
                Run();
            var operation = new UnityWebRequestAsyncOperation();
            operation.Finish();
            return operation;
        }

        void Run()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                string contentType = null;
                foreach (var header in requestHeaders)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        contentType = header.Value;
                    else
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    if (contentType != null)
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = client.Send(message))
                {
                    responseCode = (long)response.StatusCode;
                    foreach (var header in response.Headers)
                        responseHeaders[header.Key] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers)
                        responseHeaders[header.Key] = string.Join(", ", header.Value);
                    byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (downloadHandler != null)
                        downloadHandler.bytes = body;
                    if (responseCode >= 400)
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            isDone = true;
        }
    }
}
