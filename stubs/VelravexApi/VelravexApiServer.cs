// Replacement for the vendor's REST Web API (it can't be had here) that 013's DraroLorTask talks to:
// an HttpListener on 127.0.0.1 answering the routes 013 calls from the users, messages, files and
// support calls it is given or sent. Logging in gives a bearer token that each route asks for, except
// weatherForecast and FileUpload, which 013 calls without it; a user fetches the messages addressed
// to its VelravexId that it has not yet marked processed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace VelravexApi
{
    /// <summary>A file sent with a message (VelravexMessage/upload) or on its own (FileUpload, no MessageId).</summary>
    public class StoredFile
    {
        public int Id { get; set; }
        public string MessageId { get; set; }
        public string FileName { get; set; }
        public byte[] Data { get; set; }
    }

    public sealed class VelravexApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, JObject> tokens = new Dictionary<string, JObject>();
        private int lastMessage, lastFile;

        /// <summary>Base address without the closing slash, for &lt;env&gt;.WebApiAddress.</summary>
        public string Url { get; }

        /// <summary>Each request as "METHOD path status user", e.g. "GET /api/VelravexMessage/getall/ 200 klant_4711".</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Also told each request line (the console program prints them).</summary>
        public Action<string> Log { get; set; }

        /// <summary>By user name, as POST /api/Users takes them: UserName, Password, Role, VelravexId, IsActive.</summary>
        public Dictionary<string, JObject> Users { get; } = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The messages as sent (VelravexMessage/insert, update), with the Id given them.</summary>
        public List<JObject> Messages { get; } = new List<JObject>();

        /// <summary>Identifiers of the messages that their addressee marked processed.</summary>
        public HashSet<string> Processed { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public List<StoredFile> Files { get; } = new List<StoredFile>();
        public List<JObject> Calls { get; } = new List<JObject>();
        public List<JObject> CallLogs { get; } = new List<JObject>();

        /// <summary>Listens on a free port of 127.0.0.1.</summary>
        public VelravexApiServer() : this($"http://127.0.0.1:{FreePort()}/")
        {
        }

        /// <summary>Listens on prefix, e.g. http://127.0.0.1:7151/.</summary>
        public VelravexApiServer(string prefix)
        {
            Url = prefix.TrimEnd('/');
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Web API" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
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
                string user = null;
                int status;
                try
                {
                    lock (this)
                    {
                        status = Answer(context.Request, context.Response, ref user);
                    }
                }
                catch (Exception e)
                {
                    status = Reply(context.Response, 500, e.Message);
                }
                string line = $"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {status} {user}".TrimEnd();
                lock (this)
                {
                    Requests.Add(line);
                }
                Log?.Invoke(line);
            }
        }

        private int Answer(HttpListenerRequest request, HttpListenerResponse response, ref string user)
        {
            // "GET api/velravexmessage/get" and the id after it, if any
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string route = request.HttpMethod + " " + string.Join("/", path.Take(3)).ToLowerInvariant();
            string id = path.Length > 3 ? Uri.UnescapeDataString(path[3]) : null;

            if (route == "GET weatherforecast")
            {
                return Reply(response, 200, new JArray(new JObject { ["Date"] = DateTime.Now, ["Summary"] = $"{Users.Count} gebruikers, {Messages.Count} berichten" }));
            }
            if (route == "POST api/users/authenticate")
            {
                JObject login = ReadJson(request);
                user = (string)login["username"];
                if (user == null || !Users.TryGetValue(user, out JObject known) || (string)known["Password"] != (string)login["password"] || (bool?)known["IsActive"] == false)
                {
                    return Reply(response, 400, new JObject { ["message"] = "Username or password is incorrect" });
                }
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = known;
                JObject answer = (JObject)known.DeepClone();
                answer.Remove("Password");
                answer["Token"] = token;
                return Reply(response, 200, answer);
            }
            string authorization = request.Headers["Authorization"] ?? "";
            tokens.TryGetValue(authorization.StartsWith("Bearer ") ? authorization.Substring(7) : "", out JObject caller);
            if (caller == null && route != "POST api/fileupload")
            {
                return Reply(response, 401, new JObject { ["message"] = "Unauthorized" });
            }
            user = (string)caller?["UserName"];
            string me = (string)caller?["VelravexId"] ?? "";
            JObject message = id == null ? null : Messages.FirstOrDefault(m => Same(m["Identifier"], id));
            switch (route)
            {
                case "GET api/users/getall":
                    return Reply(response, 200, new JArray(Users.Keys));
                case "POST api/users":
                    JObject newUser = ReadJson(request);
                    if (string.IsNullOrEmpty((string)newUser["UserName"]) || Users.ContainsKey((string)newUser["UserName"]))
                    {
                        return Reply(response, 400, new JObject { ["message"] = "Username is taken" });
                    }
                    Users[(string)newUser["UserName"]] = newUser;
                    return Reply(response, 200, Result((string)newUser["UserName"], Users.Count));

                case "GET api/velravexcall/getlist":
                    return Reply(response, 200, new JArray(Calls.Where(c => (string)c["VelravexId"] == me).Select(c => c["CallGuid"])));
                case "POST api/velravexcall/insert":
                    Calls.Add(ReadJson(request));
                    return Reply(response, 200, Result("ok", Calls.Count));
                case "POST api/velravexcall/addlog":
                    CallLogs.Add(ReadJson(request));
                    return Reply(response, 200, Result("ok", CallLogs.Count));
                case "GET api/velravexcall/getcall":
                    JObject call = Calls.FirstOrDefault(c => Same(c["CallGuid"], id));
                    return call == null ? Reply(response, 404, "") : Reply(response, 200, call);
                case "GET api/velravexcall/getalllogs":
                    return Reply(response, 200, new JArray(CallLogs.Where(l => Same(l["VelravexCallId"], id))));

                case "POST api/velravexmessage/insert":
                    message = ReadJson(request);
                    message["Id"] = ++lastMessage;
                    Messages.Add(message);
                    return Reply(response, 200, Result("ok", lastMessage));
                case "POST api/velravexmessage/update":
                    if (message == null)
                    {
                        return Reply(response, 404, "");
                    }
                    JObject update = ReadJson(request);
                    update["Id"] = message["Id"];
                    Messages[Messages.IndexOf(message)] = update;
                    Processed.Remove(id);
                    return Reply(response, 200, Result("ok", (int)update["Id"]));
                case "POST api/velravexmessage/upload":
                case "POST api/fileupload":
                    if (route != "POST api/fileupload" && message == null)
                    {
                        return Reply(response, 404, "");
                    }
                    List<StoredFile> files = ReadFiles(request);
                    foreach (StoredFile file in files)
                    {
                        file.Id = ++lastFile;
                        file.MessageId = id;
                    }
                    Files.AddRange(files);
                    return Reply(response, 200, Result(string.Join(", ", files.Select(f => f.FileName)), lastFile));
                case "DELETE api/velravexmessage/delete":
                    if (message == null)
                    {
                        return Reply(response, 404, "");
                    }
                    Messages.Remove(message);
                    Files.RemoveAll(f => Same(f.MessageId, id));
                    return Reply(response, 200, Result("ok", (int)message["Id"]));
                case "GET api/velravexmessage/getall":
                    return Reply(response, 200, new JArray(Messages.Where(m => (string)m["To"] == me && !Processed.Contains((string)m["Identifier"]))));
                case "GET api/velravexmessage/get":
                    if (message == null)
                    {
                        return Reply(response, 404, "");
                    }
                    JObject full = (JObject)message.DeepClone();
                    full["LinkedFiles"] = new JArray(Files.Where(f => Same(f.MessageId, id)).Select(f => f.Id));
                    return Reply(response, 200, full);
                case "GET api/velravexmessage/download":
                    StoredFile stored = Files.FirstOrDefault(f => f.Id.ToString() == id);
                    if (stored == null)
                    {
                        return Reply(response, 404, "");
                    }
                    response.AddHeader("Content-Disposition", "attachment; filename=" + stored.FileName);
                    return Reply(response, 200, stored.Data, "application/octet-stream");
                case "GET api/velravexmessage/processed":
                    if (message == null)
                    {
                        return Reply(response, 404, "");
                    }
                    Processed.Add(id);
                    return Reply(response, 200, "");
            }
            return Reply(response, 404, "");
        }

        private static bool Same(JToken value, string id) => string.Equals((string)value, id, StringComparison.OrdinalIgnoreCase);

        private static JObject Result(string message, int id) => new JObject { ["Message"] = message, ["Id"] = id };

        private static JObject ReadJson(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }

        private static List<StoredFile> ReadFiles(HttpListenerRequest request)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            body.Position = 0;
            var content = new StreamContent(body);
            content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
            return content.ReadAsMultipartAsync().Result.Contents
                .Select(p => new StoredFile { FileName = p.Headers.ContentDisposition.FileName.Trim('"'), Data = p.ReadAsByteArrayAsync().Result }).ToList();
        }

        private static int Reply(HttpListenerResponse response, int status, JToken body)
        {
            return Reply(response, status, Encoding.UTF8.GetBytes(body.ToString()), "application/json");
        }

        private static int Reply(HttpListenerResponse response, int status, string text)
        {
            return Reply(response, status, Encoding.UTF8.GetBytes(text), "text/plain");
        }

        private static int Reply(HttpListenerResponse response, int status, byte[] data, string contentType)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
            return status;
        }
    }
}
