/*
 * Supplies the classes that the core discovers in the test assembly: an echoing port, two
 * connectors, a connection, a device, activities, a service interface with several
 * implementations, an activity factory and a tool. TestConnector.FindDeviceAsync wraps the
 * TestPort in a tapped proxy, opens it and returns a TestConnection that holds the proxy and the
 * port's device identification. TestDevice later takes that connection back from the core. It
 * writes the serial number to the port and reads the echo. The activities read the core's state
 * while they initialize, so what they record, or whether they throw, depends on that state at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.Tests
{
    // A device family for the tests: the test assembly is copied into Extension\Connector and Extension\Device
    // and the start finds these classes there, as it finds the parts' connectors and devices.

    /// <summary>
    /// The port the test connector finds devices at; Device is the instrument attached (null: none). It
    /// sends back what it is sent.
    /// </summary>
    public class TestPort : ISerialInterface
    {
        /// <summary>
        /// Holds the bytes written and not yet read, in order. WriteAsync appends to it and Read
        /// drains it, so a read returns earlier writes.
        /// </summary>
        private readonly Queue<byte> _received = new Queue<byte>();

        public DeviceIdentification Device { get; set; }

        public string Name => "TEST1";

        public bool IsOpen { get; private set; }

        public Task Open()
        {
            IsOpen = true;
            return Task.FromResult(0);
        }

        public Task Close()
        {
            IsOpen = false;
            return Task.FromResult(0);
        }

        /// <summary>
        /// Copies at most buffer.Length bytes and returns how many it copied. With nothing queued
        /// it returns 0 at once instead of waiting. For example, 10 queued bytes and a 4-byte
        /// buffer give 4 and leave 6 for the next read.
        /// </summary>
        public int Read(byte[] buffer)
        {
            int count = 0;
            while (count < buffer.Length && _received.Count > 0)
            {
                buffer[count++] = _received.Dequeue();
            }

            return count;
        }

        /// <summary>
        /// The options are ignored. Every byte is queued before the already completed task is
        /// returned.
        /// </summary>
        public Task WriteAsync(byte[] buffer, object options = null)
        {
            foreach (byte b in buffer)
            {
                _received.Enqueue(b);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Nothing to release; bytes still queued stay in the queue.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class TestConnector : IConnector
    {
        private readonly ISerialInterfaceTapService _tapService;
        private readonly TestPort _port;

        /// <summary>
        /// The port is injected, and FindDeviceAsync reads its Device on each call, so attaching or
        /// removing an instrument changes the next search.
        /// </summary>
        public TestConnector(ISerialInterfaceTapService tapService, TestPort port)
        {
            _tapService = tapService;
            _port = port;
        }

        public string Name => "Test connector";

        public string Description => "";

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            // With no instrument attached, the search returns null instead of throwing.
            if (_port.Device == null)
            {
                return null;
            }

            // The connection gets the tapped proxy, not the raw port, so its traffic passes
            // through the tap service. The proxy is also the object that gets opened.
            ISerialInterface port = _tapService.CreateTappedProxy(_port);
            await port.Open();
            // The identification is the one held by the port at this moment; assigning another
            // Device later does not change this connection.
            return new TestConnection(port, _port.Device);
        }
    }

    /// <summary>
    /// A connector that needs its configuration first, as the LAN connectors do.
    /// </summary>
    public class TestLanConnector : IConnector
    {
        public string Name => "Test LAN connector";

        public string Description => "";

        public bool RequiresConfiguration => true;

        public bool RequiresCommunicationForEnumeration => true;

        public IConfiguration Configuration => null;

        public Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            // Never finds a device; the test only checks its place in the connector order.
            return Task.FromResult<IConnection>(null);
        }
    }

    public class TestConnection : IConnection
    {
        public TestConnection(ISerialInterface port, DeviceIdentification deviceIdentification)
        {
            Port = port;
            DeviceIdentification = deviceIdentification;
        }

        /// <summary>
        /// Raised only from Fail.
        /// </summary>
        public event EventHandler ConnectionFailed;

        public ISerialInterface Port { get; }

        public DeviceIdentification DeviceIdentification { get; }

        /// <summary>
        /// Closes the port but does not dispose it; Dispose does that separately.
        /// </summary>
        public Task CloseAsync(CancellationToken cancellationToken)
        {
            return Port.Close();
        }

        public void Dispose()
        {
            Port.Dispose();
        }

        public void Fail()
        {
            // The null-conditional call skips raising the event when nothing has subscribed.
            ConnectionFailed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The device: asks the instrument over the connection's port.
    /// </summary>
    public class TestDevice : IDevice
    {
        private readonly ICore _core;

        public TestDevice(ICore core, ITestService service, IActivityFactory activityFactory)
        {
            _core = core;
            Service = service;
            ActivityFactory = activityFactory;
        }

        public ITestService Service { get; }

        public IActivityFactory ActivityFactory { get; }

        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken) => Task.FromResult("Test");

        /// <summary>
        /// Reads the core's current connection on every call, so the core must hold a connection
        /// when this is called.
        /// </summary>
        public Task<string> GetModelNameAsync(CancellationToken cancellationToken) => Task.FromResult(_core.Connection.DeviceIdentification.ModelName);

        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            // The cast requires the core's connection to be a TestConnection; any other
            // IConnection throws InvalidCastException.
            ISerialInterface port = ((TestConnection)_core.Connection).Port;
            // Writes the serial number and reads it back through the echoing port. For example,
            // "B100" goes out as four ASCII bytes and the read returns those four as "B100". One
            // call reads back at most 64 bytes.
            await port.WriteAsync(System.Text.Encoding.ASCII.GetBytes(_core.Connection.DeviceIdentification.SerialNumber));
            var buffer = new byte[64];
            return System.Text.Encoding.ASCII.GetString(buffer, 0, port.Read(buffer));
        }

        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken) => Task.FromResult(0);
    }

    public class HomeActivity : BaseActivity
    {
        private readonly ICore _core;

        public HomeActivity(ICore core)
        {
            _core = core;
        }

        public override string Name => "Home";

        public CoreState StartedIn { get; private set; }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Records the core's state when initialization runs, so a test can check which state
            // the activity started in.
            StartedIn = _core.CoreState;
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// A service with several classes in this assembly: the shared one is served although the type order puts the
    /// others after it; the last one has no public constructor, so the container cannot build it.
    /// </summary>
    public interface ITestService
    {
    }

    public class SharedTestService : ITestService, ISharedExtension
    {
    }

    public class OtherTestService : ITestService
    {
    }

    public class HiddenTestService : ITestService
    {
        internal HiddenTestService()
        {
        }
    }

    /// <summary>
    /// An activity factory left in an extension assembly (as a test double of a part): the core stays the factory.
    /// </summary>
    public class FakeActivityFactory : IActivityFactory
    {
        public IActivity CreateActivity(Type type) => null;

        public string GetActivityDisplayName(Type type) => "";
    }

    /// <summary>
    /// An activity that needs the device online.
    /// </summary>
    public class CheckActivity : BaseActivity
    {
        private readonly ICore _core;

        public CheckActivity(ICore core)
        {
            _core = core;
        }

        public override string Name => "Check";

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization fails in every state other than Connected, Ready included.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            return Task.FromResult(0);
        }
    }

    public class TestTool : ObservableObject, ITool
    {
        public string DisplayName => "Test tool";

        /// <summary>
        /// Starts as Stopped.
        /// </summary>
        public ToolState ToolState { get; private set; } = ToolState.Stopped;

        public Task Start(CancellationToken cancellationToken)
        {
            ToolState = ToolState.Started;
            return Task.FromResult(0);
        }

        public void Stop()
        {
            ToolState = ToolState.Stopped;
            // Raised after the change, so listeners read Stopped.
            RaisePropertyChanged(nameof(ToolState));
        }
    }
}
