using System.ServiceProcess;

namespace _synoNor
{
    /// <summary>
    /// The service "2Serve" (2serve.exe, as ServiceConfig registers and controls it; here run with
    /// mono-service): its start and stop go to _2WorkService.
    /// </summary>
    public class Service2Serve : ServiceBase
    {
        private readonly _2WorkService service = new _2WorkService();

        public Service2Serve()
        {
            ServiceName = "2Serve";
        }

        protected override void OnStart(string[] args) => service.OnStart(args);

        protected override void OnStop() => service.OnStop();

        public static void Main() => Run(new Service2Serve());
    }
}
