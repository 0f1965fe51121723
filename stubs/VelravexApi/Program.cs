// Replacement for the vendor's REST Web API (013): the console program.
//   mono VelravexApi.exe [prefix] [usersfile]
// prefix defaults to http://127.0.0.1:7151/; usersfile is a JSON array of the users it knows from the
// start, in the form POST /api/Users takes ({"UserName", "Password", "Role", "VelravexId"}).
// Prints each request it answers; runs until Ctrl+C.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace VelravexApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new VelravexApiServer(args.Length > 0 ? args[0] : "http://127.0.0.1:7151/") { Log = Console.WriteLine })
            {
                if (args.Length > 1)
                {
                    foreach (JObject user in JArray.Parse(File.ReadAllText(args[1])))
                    {
                        server.Users[(string)user["UserName"]] = user;
                    }
                }
                Console.WriteLine($"Web API replacement on {server.Url}: {server.Users.Count} gebruikers");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
