// Stand-in for Unity's engine: WWW and WWWForm, real HTTP requests through HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        // application/x-www-form-urlencoded body: name=value pairs joined by '&'.
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    // The request is sent when the WWW is made; keepWaiting blocks until the answer is in, so a
    // coroutine yielding it always resumes with the response and runs repeat exactly.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;
        byte[] body = Array.Empty<byte>();
        string error_text;
        Texture2D loaded_texture;

        readonly string url;

        // Form-style escaping: UTF-8, %XX for reserved bytes, '+' for a space.
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            request = Task.Run(() => Send(url, postData, headers));
        }

        async Task Send(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                // Like Unity, an address without a scheme is taken as http.
                if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    uri = new Uri("http://" + address);
                }

                var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    message.Content = new ByteArrayContent(postData);
                    message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (message.Content != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }

                using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                {
                    body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                    {
                        error_text = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                error_text = "Cannot resolve destination host";
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.ConnectionError)
            {
                error_text = "Cannot connect to destination host";
            }
            catch (OperationCanceledException)
            {
                error_text = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                error_text = e.Message;
            }
        }

        void Wait() => request.GetAwaiter().GetResult();

        /// <summary>
        /// Unity's isDone stays false while the request is in flight; here reading it blocks until
        /// the request ends and then always returns true.
        /// </summary>
        public bool isDone
        {
            get { Wait(); return true; }
        }

        public override bool keepWaiting => !isDone;

        public string error
        {
            get { Wait(); return error_text; }
        }

        public string text
        {
            get { Wait(); return Encoding.UTF8.GetString(body); }
        }

        // No image decoding: a blank texture of the size that the image's header gives (8x8 if none).
        public Texture2D texture
        {
            get
            {
                Wait();
                if (loaded_texture == null)
                {
                    ImageSize(body, out int width, out int height);
                    loaded_texture = new Texture2D(width, height);
                    loaded_texture.name = url;
                }
                return loaded_texture;
            }
        }

        static void ImageSize(byte[] data, out int width, out int height)
        {
            width = 8;
            height = 8;
            // PNG: the IHDR chunk holds width and height big-endian at bytes 16..23.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return;
            }
            // JPEG: walk the segments to the start-of-frame marker (C0..CF but C4, C8, CC).
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return;
                    }
                    i += 2 + length;
                }
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
