using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using Xunit;

namespace Tests.selraLio
{
    public class CoreTests
    {
        [Fact]
        public void SessionIsCreatedAndDetachedOneLeavesTheSharedInstance()
        {
            var shared = VelraVexSession.CreateInstance(null);
            Assert.Same(shared, VelraVexSession.Instance);
            Assert.NotNull(shared.SpeechSynthesizer);

            var detached = VelraVexSession.CreateInstance(null, true);
            Assert.NotSame(shared, detached);
            Assert.Same(shared, VelraVexSession.Instance);
        }

        [Fact]
        public void FindTaskCreatesTheTaskClassByNameInTheServiceNamespace()
        {
            var sqlBase = FakeSqlBase.Create("Server=127.0.0.1;Database=Sales");
            var instance = VelraVexSession.CreateInstance(sqlBase, true);
            var utilities = Utilities.CreateInstance(sqlBase, instance, true);

            var task = BaseTask.FindTask("sampletask", new SampleService(), sqlBase, null, null, instance, utilities);

            Assert.IsType<SampleTask>(task);
            Assert.Same(instance, ((SampleTask)task).Session);
        }

        [Fact]
        public void FindTaskRejectsUnknownNamesAndClassesThatAreNoTask()
        {
            var sqlBase = FakeSqlBase.Create("Server=127.0.0.1;Database=Sales");
            var service = new SampleService();

            var unknown = Assert.Throws<ArgumentException>(() => BaseTask.FindTask("NoSuchTask", service, sqlBase, null, null, null, null));
            Assert.Contains("not found", unknown.Message);
            var noTask = Assert.Throws<ArgumentException>(() => BaseTask.FindTask("NotATask", service, sqlBase, null, null, null, null));
            Assert.Contains("does not inherited from BaseTask", noTask.Message);
        }
    }

    public class UtilitiesTests
    {
        [Fact]
        public void NumberProofPassesValidNumbersAndNamesTheFaultOtherwise()
        {
            var utilities = Utilities.CreateInstance(null, null, true);

            Assert.Equal("", utilities.NumberProof("NL91 ABNA 0417 1643 00"));
            Assert.Equal("Geen geldig IBAN", utilities.NumberProof("NL91ABNA0417164301"));
            Assert.Equal("", utilities.NumberProof("111222333", (int)ValidationTypes.BSNCheck));
            Assert.Equal("Geen geldig BSN", utilities.NumberProof("123456789", (int)ValidationTypes.BSNCheck));
            Assert.Equal("Moet een positief getal zijn", utilities.NumberProof("-3", (int)ValidationTypes.PositiveNumber));
        }

        [Fact]
        public void ComObjectConvertsScriptValuesToThePropertyAndParameterTypes()
        {
            var utilities = Utilities.CreateInstance(null, null, true);
            var wrapped = new ComObject(utilities, new ScriptTarget());

            wrapped.Set("count", "12");
            wrapped.Set("Kind", "EonN");

            Assert.Equal(12, wrapped.Get("Count"));
            Assert.Equal((int)RelationType.EonN, wrapped.Get("kind"));
            Assert.Equal("x:14", wrapped.Call("Describe", new object[] { "x", "2" }));
            Assert.Equal("y:12", wrapped.DictionaryCall("Describe", new ComDictionary { { "LABEL", "y" } }));
            var child = Assert.IsType<ComObject>(wrapped.Get("Child"));
            Assert.Equal("child", child.Get("Name"));
        }
    }

    public class ScriptTarget
    {
        public int Count { get; set; }
        public RelationType Kind { get; set; }
        public ScriptChild Child { get; } = new ScriptChild();
        public string Describe(string label, int extra = 0) => label + ":" + (Count + extra);
    }

    public class ScriptChild
    {
        public string Name => "child";
    }

    public class SampleTask : BaseTask
    {
        public SampleTask(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities)
            : base(sqlBase, velraVexLayout, evalManager, instance, utilities) { }

        public VelraVexSession Session => Instance;

        public override Task Start(CancellationToken cancellationToken, int userId, VelravexVersions destination, string environment) => Task.CompletedTask;
    }

    public class NotATask
    {
        public NotATask(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities) { }
    }

    public class SampleService : I2WorkService
    {
        public List<string> RecentLog { get; } = new List<string>();
        public int ServerId => 1;
        public void EventLogger(bool error, string message) => RecentLog.Add(message);
        public string GetConfigItem(string name) => "";
        public void OnStart(string[] args) { }
        public void OnStop() { }
        public IEnumerable<string> StartProcessing(params string[] args) { yield break; }
        public bool StopProcessing() => true;
    }

    /// <summary>An ISqlBase that only knows its connection string; every other member gives its default.</summary>
    public class FakeSqlBase : RealProxy
    {
        private readonly string connectionString;

        private FakeSqlBase(string connectionString) : base(typeof(ISqlBase)) { this.connectionString = connectionString; }

        public static ISqlBase Create(string connectionString) => (ISqlBase)new FakeSqlBase(connectionString).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result = null;
            if (call.MethodName == "get_ConnectionString")
                result = connectionString;
            else if (call.MethodBase is System.Reflection.MethodInfo method && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
