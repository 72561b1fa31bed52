/*
 * Fake<T> uses a .NET remoting RealProxy, so its transparent proxy can stand for any interface T.
 * Every call made on that proxy arrives in Invoke, which records the method name and then answers
 * from the table or with a default. RecordSpy implements IRecordService by collecting what it is
 * given into lists and a counter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// An object of interface T answering from a table keyed by member name (getters as
    /// "get_Name"); other members give a finished task or their type's default, and every call is
    /// kept in Calls.
    /// </summary>
    public class Fake<T> : RealProxy
    {
        /// <summary>
        /// Keyed by method name only, so all overloads of a name share one entry. Property getters
        /// appear under their accessor names, such as get_CoreState.
        /// </summary>
        private readonly IDictionary<string, Func<object[], object>> _members;

        private Fake(IDictionary<string, Func<object[], object>> members) : base(typeof(T))
        {
            _members = members;
        }

        public List<string> Calls { get; } = new List<string>();

        /// <summary>
        /// The out parameter hands back the proxy object itself, which is the only way to reach
        /// Calls; the returned T has no such member.
        /// </summary>
        public static T Create(IDictionary<string, Func<object[], object>> members, out Fake<T> fake)
        {
            fake = new Fake<T>(members);
            return (T)fake.GetTransparentProxy();
        }

        public static T Create(IDictionary<string, Func<object[], object>> members) => Create(members, out _);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            // The name is logged before the lookup, so calls answered with defaults are counted
            // too.
            Calls.Add(method.Name);
            Func<object[], object> member;
            object result;
            if (_members.TryGetValue(method.Name, out member))
            {
                // The entry receives the raw argument array and must return the member's exact
                // return type; for example, an async member needs a Task.FromResult(...) of its
                // own result type.
                result = member(call.Args);
            }
            else if (method.ReturnType == typeof(Task))
            {
                // Task.FromResult(0) is an already completed Task<int>, which can be returned
                // where a plain Task is declared.
                result = Task.FromResult(0);
            }
            else if (method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var type = method.ReturnType.GetGenericArguments()[0];
                var value = type.IsValueType ? Activator.CreateInstance(type) : null;
                // FromResult is called by reflection for the Task<> argument type. For example,
                // Task<bool> completes with false and Task<string> with null.
                result = typeof(Task).GetMethod("FromResult").MakeGenericMethod(type).Invoke(null, new[] { value });
            }
            else
            {
                // void members and reference types get null; other value types get their default,
                // such as 0 or false.
                result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
            // No out arguments are passed back, so out and ref parameters of faked members are
            // left unset.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// Keeps the parts of the records the activities write.
    /// </summary>
    public class RecordSpy : IRecordService
    {
        public List<string> Types { get; } = new List<string>();

        public List<object> Parts { get; } = new List<object>();

        /// <summary>
        /// Both FinishRecord overloads increase the same count.
        /// </summary>
        public int Finished { get; private set; }

        public void StartRecord(string type) => Types.Add(type);

        public void FinishRecord(string taskName = null) => Finished++;

        public void FinishRecord(DSM.Arm.V1.Device device, string taskName) => Finished++;

        public void AppendPart(object part) => Parts.Add(part);

        /// <summary>
        /// Conversions are accepted and dropped; only the record types, parts and finish count are
        /// kept.
        /// </summary>
        public void AddConversion<T>(ConversionDelegate<T> conversion)
        {
        }

        public void AddConversionDictionary(IDictionary<Type, Delegate> dictionary)
        {
        }
    }
}
