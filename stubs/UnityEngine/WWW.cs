// Stand-in for Unity's WWW (UnityEngine): a real HTTP GET run as a task; the setting WWW_HOSTS (e.g. "dreamlo.com=127.0.0.1:5055,other=host:port") sends a named host's requests to that address.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly Task request;
        private string body = "";
        private string failure;

        public WWW(string url)
        {
            request = Task.Run(() => Fetch(Redirect(url)));
        }

        public bool isDone { get { return request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        // As in Unity: null while not done or on success, else the network error or "<status code> <reason>".
        public string error { get { return isDone ? failure : null; } }

        public string text { get { return isDone ? body : ""; } }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public void Dispose()
        {
        }

        private async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if ((int)response.StatusCode >= 400)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                SocketException socket = e.InnerException as SocketException;
                failure = socket != null && socket.SocketErrorCode == SocketError.HostNotFound
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (TaskCanceledException)
            {
                failure = "Request timeout";
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        /// <summary>
        /// Host remapping that Unity's WWW does not have: for an absolute URL, the first WWW_HOSTS
        /// entry whose name matches the host, ignoring case, replaces the host and, when a colon
        /// follows, the port; otherwise the URL comes back unchanged.
        /// </summary>
        private static string Redirect(string url)
        {
            Uri uri;
            string setting = Environment.GetEnvironmentVariable("WWW_HOSTS");
            if (string.IsNullOrEmpty(setting) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return url;
            }
            foreach (string pair in setting.Split(','))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    UriBuilder builder = new UriBuilder(uri);
                    string[] address = parts[1].Trim().Split(':');
                    builder.Host = address[0];
                    if (address.Length > 1)
                    {
                        builder.Port = int.Parse(address[1]);
                    }
                    return builder.Uri.AbsoluteUri;
                }
            }
            return url;
        }
    }
}
