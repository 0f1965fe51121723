// Replacement for the court's KEI Toezicht S2S services: the console program.
//   mono KeiService.exe [prefix] [seedfile]
// prefix defaults to http://127.0.0.1:8089/kei/ (005's kei.client.config points there); seedfile is
// a DataContract XML file of a KeiSeed. Runs until Ctrl+C.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;

namespace KeiService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8089/kei/";
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new KeiServer(prefix))
            {
                if (args.Length > 1)
                {
                    using (var file = File.OpenRead(args[1]))
                    {
                        server.Seed((KeiSeed)new DataContractSerializer(typeof(KeiSeed)).ReadObject(file));
                    }
                }
                Console.WriteLine($"KEI replacement on {server.Url}: {server.Cases.Count} zaken, {server.Templates.Count} sjablonen");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
