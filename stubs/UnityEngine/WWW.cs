// Stand-in for UnityEngine.WWW: a real HTTP request (HttpClient) that finishes on a later frame. From the
// frame after it starts, asking whether it is done waits up to five seconds of real time for the reply,
// so a reply from a local server lands on the next frame and runs repeat exactly.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        const int WaitMilliseconds = 5000;
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<byte[]> request;
        readonly int startFrame;
        string failure;

        public string url { get; private set; }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            startFrame = Time.frameCount;
            request = Fetch(url, postData);
        }

        async Task<byte[]> Fetch(string address, byte[] postData)
        {
            HttpResponseMessage response = postData == null
                ? await client.GetAsync(address, cancel.Token)
                : await client.PostAsync(address, new ByteArrayContent(postData), cancel.Token);
            byte[] body = await response.Content.ReadAsByteArrayAsync();
            if (!response.IsSuccessStatusCode)
            {
                failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            return body;
        }

        public bool isDone
        {
            get
            {
                if (Time.frameCount <= startFrame)
                {
                    return false;
                }
                // Unlike Unity's WWW, whose isDone only reports progress, this getter blocks the
                // calling thread on the request's wait handle for up to five seconds before it
                // answers.
                if (!request.IsCompleted)
                {
                    ((IAsyncResult)request).AsyncWaitHandle.WaitOne(WaitMilliseconds);
                }
                return request.IsCompleted;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                if (request.IsFaulted)
                {
                    return request.Exception.GetBaseException().Message;
                }
                return request.IsCanceled ? "cancelled" : failure;
            }
        }

        public byte[] bytes
        {
            get { return isDone && request.Status == TaskStatus.RanToCompletion ? request.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                byte[] data = bytes;
                if (data.Length == 0)
                {
                    return null;
                }
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(data);
                t.name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
                return t;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
