/*
 * Plays the ICore, IContext, IDsmSession and IDsmUser roles in one object, so Context, Session and
 * User all return this instance. Tests set Connection, DeviceInfo and DsmDevice directly and may
 * overwrite CoreState, which starts as Connected. DisconnectAsync checks the state, counts the
 * call, moves the state to Disconnecting, closes the connection, sets Disconnected and only then
 * raises CoreStateChanged. ReconnectAsync completes at once, and the remaining members throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    /// <summary>
    /// The core as the connectors and the device communication see it: the connection a connector
    /// found, its state, the signed-in user, the device info and the DSM device (none unless set), and a
    /// disconnect that closes the connection as the core does. Everything else is not used by the parts under test.
    /// </summary>
    public sealed class TestCore : ICore, IContext, IDsmSession, IDsmUser
    {
        /// <summary>
        /// Raised only at the end of a completed DisconnectAsync; setting CoreState directly raises
        /// nothing.
        /// </summary>
        public event EventHandler CoreStateChanged;

        /// <summary>
        /// Starts as Connected so DisconnectAsync can run without any setup. A test that sets any
        /// other state makes DisconnectAsync throw.
        /// </summary>
        public CoreState CoreState { get; set; } = CoreState.Connected;

        /// <summary>
        /// Must be set before DisconnectAsync runs, because that method calls CloseAsync on it.
        /// </summary>
        public IConnection Connection { get; set; }

        public IDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Counts every DisconnectAsync call that passed the state check, including one whose close
        /// then failed.
        /// </summary>
        public int Disconnects { get; private set; }

        /// <summary>
        /// Read through Session.User; the service date test expects this name to be written to the
        /// instrument as the contact.
        /// </summary>
        public string DisplayName { get; set; } = "Service Technician";

        /// <summary>
        /// Context, Session and User all return this object, so whatever a test sets is seen
        /// through each of them.
        /// </summary>
        public IContext Context => this;

        public IDsmSession Session => this;

        public IDsmUser User => this;

        public async Task DisconnectAsync(CancellationToken cancellationToken)
        {
            // Only a connected core may disconnect. A second call after a completed disconnect
            // throws InvalidOperationException, and so does a call made while the first one is
            // still closing.
            if (CoreState != CoreState.Connected)
            {
                throw new InvalidOperationException();
            }

            Disconnects++;
            // Code that watches the core sees Disconnecting while the connection closes. If
            // CloseAsync throws, the state stays Disconnecting and no event is raised.
            CoreState = CoreState.Disconnecting;
            await Connection.CloseAsync(cancellationToken);
            CoreState = CoreState.Disconnected;
            CoreStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing and leaves CoreState as it is.
        /// </summary>
        public Task ReconnectAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        public IEnumerable<IConnector> Connectors => throw new NotSupportedException();
        public IEnumerable<IToolInfo> ToolInfos => throw new NotSupportedException();
        public IDeviceInfo DefaultDeviceInfo => throw new NotSupportedException();
        public bool IsSupportedDevice(IDsmDevice device) => throw new NotSupportedException();
        public string GetActivityDisplayName(Type type) => throw new NotSupportedException();
        public string GetActivityDisplayName(string fullTypeName) => throw new NotSupportedException();
        public Task ActivateActivityAsync(string activityType) => throw new NotSupportedException();
        public Task ActivateExecutableAsync(string executableType) => throw new NotSupportedException();
        public Task StartToolAsync(string toolType) => throw new NotSupportedException();
        public void StopTool(string toolType) => throw new NotSupportedException();
        public void LoadDeviceOffline() => throw new NotSupportedException();
        public void RefreshCoreState() => throw new NotSupportedException();
        public void SetMenuVisibility(bool isVisible) => throw new NotSupportedException();
        public bool GetMenuVisibility() => throw new NotSupportedException();
        public IActivity GetActActivity() => throw new NotSupportedException();
        public Task ConnectAsync(CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task ConnectAsync(CancellationToken cancellationToken, IConnector connector) => throw new NotSupportedException();
        public Task UnloadDeviceAsync(CancellationToken cancellationToken) => throw new NotSupportedException();
        public void UpdateCoreState() => throw new NotSupportedException();
        /// <summary>
        /// Unlike the throwing members around it, DsmDevice is settable; it stays null unless a
        /// test assigns it.
        /// </summary>
        public IDsmDevice DsmDevice { get; set; }
        public IDevice Device => throw new NotSupportedException();
        public IDeviceInfoExclusionList DeviceInfoExclusionList => throw new NotSupportedException();
        public IAdditionalInfoDictionaries AdditionalInfoDictionaries => throw new NotSupportedException();
        public Func<CancellationToken, Task> ClosingHandler { set => throw new NotSupportedException(); }
        public string DsmVersion => throw new NotSupportedException();
        public string FirstName => throw new NotSupportedException();
        public string LastName => throw new NotSupportedException();
        public string TechnicianId => throw new NotSupportedException();
        public string ServiceProvider => throw new NotSupportedException();
        public IEnumerable<string> Skills => throw new NotSupportedException();
    }
}
