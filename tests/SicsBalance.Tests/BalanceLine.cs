using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Sics.Connector;
using SicsBalance;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Sics.Balance.Tests
{
    /// <summary>
    /// The balance stand-in on loopback, reached over the program's LAN interface, and the client
    /// the device's classes get: it sends through the core's present connection.
    /// </summary>
    public abstract class BalanceLine : IDisposable
    {
        protected BalanceLine()
        {
            Lan = new TcpBalance(Instrument);
            var configuration = new LanConfiguration { Host = "127.0.0.1", Port = Lan.Port };
            Connection = new SicsConnection(new SicsProcessor(new LanInterface(configuration), SicsProcessor.Mode.SicsSics), new DeviceIdentification());
            Connection.SicsProcessor.Connect(CancellationToken.None).Wait();
            var user = Stub<IDsmUser>.Of(member => member == "get_DisplayName" ? "Ada Tech" : null);
            var session = Stub<IDsmSession>.Of(member => member == "get_User" ? user : null);
            Core = Stub<ICore>.Of(member => member == "get_Connection" ? Connection : member == "get_Session" ? (object)session : null);
            Client = new SicsClient(Core);
        }

        protected SicsBalance.Balance Instrument { get; } = new SicsBalance.Balance { Model = "XS205", SerialNumber = "B912345678" };

        protected TcpBalance Lan { get; }

        protected SicsConnection Connection { get; }

        protected ICore Core { get; }

        protected ISicsClient Client { get; }

        protected static CancellationToken None => CancellationToken.None;

        protected CompactBalance CreateBalance() => new CompactBalance(Client, null, null, new BuiltInWeights(Client), Core);

        public void Dispose()
        {
            Connection.Dispose();
            Lan.Dispose();
        }

        /// <summary>
        /// Sets the stand-in's state after a while, as a balance that settles.
        /// </summary>
        protected static Task Later(Action change) => Task.Delay(300).ContinueWith(t => change());
    }

    /// <summary>
    /// An object of interface T whose members answer by their name (getters "get_Name").
    /// </summary>
    internal sealed class Stub<T> : RealProxy
    {
        private readonly Func<string, object> _answer;

        private Stub(Func<string, object> answer)
            : base(typeof(T))
        {
            _answer = answer;
        }

        public static T Of(Func<string, object> answer) => (T)new Stub<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            return new ReturnMessage(_answer(call.MethodName), null, 0, call.LogicalCallContext, call);
        }
    }
}
