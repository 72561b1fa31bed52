using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Tests
{
    /// <summary>
    /// An object of interface T whose members answer from a table keyed by member name (property
    /// getters as "get_Name"); members not in the table return their type's default.
    /// </summary>
    public class Fake<T> : RealProxy
    {
        private readonly IDictionary<string, Func<object[], object>> _members;

        private Fake(IDictionary<string, Func<object[], object>> members) : base(typeof(T))
        {
            _members = members;
        }

        public static T Create(IDictionary<string, Func<object[], object>> members)
        {
            return (T)new Fake<T>(members).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            Func<object[], object> member;
            object result = _members.TryGetValue(method.Name, out member)
                ? member(call.Args)
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// Keeps the parts of each finished record.
    /// </summary>
    public class RecordServiceSpy : IRecordService
    {
        private List<object> _current;

        public List<List<object>> Records { get; } = new List<List<object>>();

        public List<string> Types { get; } = new List<string>();

        public void StartRecord(string type)
        {
            Types.Add(type);
            _current = new List<object>();
        }

        public void FinishRecord(string taskName = null)
        {
            Records.Add(_current);
        }

        public void FinishRecord(DSM.Arm.V1.Device device, string taskName)
        {
            Records.Add(_current);
        }

        public void AppendPart(object part)
        {
            _current.Add(part);
        }

        public void AddConversion<T>(ConversionDelegate<T> conversion)
        {
        }

        public void AddConversionDictionary(IDictionary<Type, Delegate> dictionary)
        {
        }
    }

    public static class TestEnvironment
    {
        /// <summary>
        /// Points the application data folder at a fresh folder of this test run; classes that keep
        /// their folders under it then work there.
        /// </summary>
        public static readonly string AppData = CreateAppData();

        private static string CreateAppData()
        {
            string path = Path.Combine(Path.GetTempPath(), "calralio003-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", path);
            return path;
        }

        public static Task<TResult> Done<TResult>(TResult value)
        {
            return Task.FromResult(value);
        }
    }
}
