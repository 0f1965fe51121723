// Test stand-in for the vendor's REST Web API that DraroLorTask talks to: an HttpListener on
// 127.0.0.1 that keeps what it is sent (users, messages, files) and answers from that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests.DraroLor
{
    internal sealed class VendorEndpoint : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public string Address { get; }
        public string Token { get; } = Guid.NewGuid().ToString("N");
        public Dictionary<string, string> Users { get; } = new Dictionary<string, string>();
        public List<string> Logins { get; } = new List<string>();
        public List<string> Requests { get; } = new List<string>();
        public List<JObject> Messages { get; } = new List<JObject>();
        public List<(int Id, string MessageId, string FileName, byte[] Data)> Files { get; } = new List<(int, string, string, byte[])>();
        public List<string> Processed { get; } = new List<string>();

        public VendorEndpoint()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Reply(context.Response, 500, e.ToString());
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            lock (this)
            {
                Requests.Add($"{request.HttpMethod} {path} {request.Headers["Authorization"]}");
            }

            if (path.Equals("/weatherForecast", StringComparison.OrdinalIgnoreCase))
            {
                Reply(response, 200, "[]");
            }
            else if (path.Equals("/api/users/authenticate", StringComparison.OrdinalIgnoreCase))
            {
                JObject login = JObject.Parse(ReadText(request));
                string userName = (string)login["username"], password = (string)login["password"];
                Logins.Add(userName + " " + password);
                if (Users.TryGetValue(userName, out string known) && known == password)
                {
                    Reply(response, 200, JsonConvert.SerializeObject(new { UserName = userName, Token }));
                }
                else
                {
                    Reply(response, 400, "Username or password is incorrect");
                }
            }
            else if (path.StartsWith("/api/VelravexMessage/insert", StringComparison.OrdinalIgnoreCase))
            {
                JObject message = JObject.Parse(ReadText(request));
                Messages.Add(message);
                Reply(response, 200, JsonConvert.SerializeObject(new { Message = "ok", Id = Messages.Count }));
            }
            else if (path.StartsWith("/api/VelravexMessage/upload/", StringComparison.OrdinalIgnoreCase)
                || path.Equals("/api/FileUpload", StringComparison.OrdinalIgnoreCase))
            {
                foreach ((string name, byte[] data) in ReadFiles(request))
                {
                    Files.Add((Files.Count + 1, last, name, data));
                }
                Reply(response, 200, "ok");
            }
            else if (path.StartsWith("/api/VelravexMessage/getall", StringComparison.OrdinalIgnoreCase))
            {
                Reply(response, 200, new JArray(Messages.Where(m => !Processed.Contains((string)m["Identifier"]))).ToString());
            }
            else if (path.StartsWith("/api/VelravexMessage/get/", StringComparison.OrdinalIgnoreCase))
            {
                JObject message = (JObject)Messages.Single(m => (string)m["Identifier"] == last).DeepClone();
                message["LinkedFiles"] = new JArray(Files.Where(f => f.MessageId == last).Select(f => f.Id));
                Reply(response, 200, message.ToString());
            }
            else if (path.StartsWith("/api/VelravexMessage/download/", StringComparison.OrdinalIgnoreCase))
            {
                var file = Files.Single(f => f.Id == int.Parse(last));
                response.AddHeader("Content-Disposition", "attachment; filename=" + file.FileName);
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = file.Data.Length;
                response.OutputStream.Write(file.Data, 0, file.Data.Length);
                response.Close();
            }
            else if (path.StartsWith("/api/VelravexMessage/Processed/", StringComparison.OrdinalIgnoreCase))
            {
                Processed.Add(last);
                Reply(response, 200, "");
            }
            else
            {
                Reply(response, 404, "");
            }
        }

        private static string ReadText(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static IEnumerable<(string, byte[])> ReadFiles(HttpListenerRequest request)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            body.Position = 0;
            var content = new StreamContent(body);
            content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
            var parts = content.ReadAsMultipartAsync().Result;
            return parts.Contents.Select(p => (p.Headers.ContentDisposition.FileName.Trim('"'), p.ReadAsByteArrayAsync().Result)).ToList();
        }

        private static void Reply(HttpListenerResponse response, int status, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                listener.Close();
            }
        }
    }
}
