/*
 * Coordinates the device session lifecycle: Initialize discovers connectors and device
 * descriptions, BindToDsm obtains the DSM session and filters connectors by the user's skills,
 * then ConnectAsync or LoadDeviceOffline leads through device identification and loading to
 * Connected or Disconnected, and UnloadDeviceAsync and Shutdown tear down. Each transition is
 * guarded by the current CoreState and announced through the CoreStateChanged event. Everything
 * tied to one loaded device (connector, DSM device, device description, child container, default
 * activity) lives in a single Context that is null while no device is loaded. The open IConnection
 * is held separately so it can be closed on disconnect without losing the loaded device.
 * Activities and executables are run by the injected executor, and named instances come from the
 * device's child container or else the core container.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DeviceInfo;
using PRIRONOR.Calralio.Core.ManagedExecution;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using StructureMap;
using Container = StructureMap.Container;
using IContainer = StructureMap.IContainer;

namespace PRIRONOR.Calralio.Core
{
    public class Core : ICoreManager, ICore, IActivityFactory
    {
        private static readonly ILogger Logger = new Logger();

        private CoreState _coreState;

        /// <summary>
        /// Per-device state; null from startup until a connect or offline load creates it, and
        /// reset to null by UnloadDeviceAsync or a failed automatic load.
        /// </summary>
        private Context _context;

        private IDsmSession _dsmSession;

        private IDsmService _dsmService;

        private IContainer _coreContainer;

        /// <summary>
        /// Filled in Initialize in ConnectorSorter order, then reordered and pruned in
        /// ApplyUserSkills; ConnectInternal and ConnectorsForDevice only pick from what remains.
        /// </summary>
        private IList<IConnector> _connectors;

        /// <summary>
        /// Device descriptions read once in Initialize; ApplyUserSkills changes them in place, and
        /// the connector filtering and device lookups all read this same array.
        /// </summary>
        private IDeviceInfo[] _deviceInfos;

        private DeploymentInfo _deploymentInfo;

        private IList<Type> _auxiliaryTypes;

        private IExecutor _executor;

        public event EventHandler CoreStateChanged;

        //region properties

        public CoreState CoreState
        {
            get { return _coreState; }
            private set
            {
                // The setter raises CoreStateChanged even when the value does not change;
                // UpdateCoreState and RefreshCoreState depend on that to re-notify listeners.
                Logger.Debug($"Core changes state from {_coreState} to {value}");
                _coreState = value;
                try
                {
                    // The event is raised with null arguments, so handlers must read the CoreState
                    // property and not the event args.
                    CoreStateChanged?.Invoke(this, null);
                }
                catch (Exception ex)
                {
                    // A failing handler is only logged, so the new state stays assigned and the
                    // caller's transition continues.
                    Logger.Error("A CoreStateChanged handler threw an exception.", ex);
                }
            }
        }

        public IConnection Connection { get; private set; }

        public IEnumerable<IConnector> Connectors => _connectors;

        public IDeviceInfo DefaultDeviceInfo { get; private set; }


        public IContext Context => _context;

        public IDsmSession Session => _dsmSession;

        /// <summary>
        /// Public mutable field read back by GetMenuVisibility; ConfirmDeviceIdentification and
        /// ConnectInternal hide the menu while the default activity starts.
        /// </summary>
        public bool IsMenuVisible = true;
        //region methods


        public void Initialize(Container container, IDsmService dsmService, DeploymentInfo deploymentInfo, IEnumerable<Type> auxiliaryTypes,
            IExecutor executor)
        {
            // Every check runs before any field is assigned, so a rejected call leaves the core
            // Uninitialized and Initialize can be called again.
            if (CoreState != CoreState.Uninitialized)
            {
                throw new InvalidOperationException("The core was already initialized.");
            }

            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (dsmService == null)
            {
                throw new ArgumentNullException(nameof(dsmService));
            }

            if (deploymentInfo == null)
            {
                throw new ArgumentNullException(nameof(deploymentInfo));
            }

            if (executor == null)
            {
                throw new ArgumentNullException(nameof(executor));
            }

            // The device classes are read before connector discovery, so a bad DeviceClassPath
            // fails before any container work is done.
            var deviceInfos = new DeviceInfoReader().Read(deploymentInfo.DeviceClassPath).DeviceInfos.ToArray();

            IConnector[] connectors;
            // The child container exists only to register and resolve the connector types from the
            // deployment; it is disposed right away and the resolved connector instances are kept.
            using (var scoped = container.CreateChildContainer())
            {
                scoped.Configure(x => { x.AddRegistry(new ConnectorTypeRegistry(deploymentInfo)); });
                connectors = ConnectorSorter.Sort(scoped.GetAllInstances<IConnector>()).ToArray();
            }

            if (!connectors.Any())
            {
                throw new InvalidOperationException("No IConnector implementation found.");
            }

            _coreContainer = container;
            _dsmService = dsmService;
            _deploymentInfo = deploymentInfo;
            _auxiliaryTypes = auxiliaryTypes.ToList();
            _executor = executor;

            _connectors = new List<IConnector>(connectors);
            _deviceInfos = deviceInfos;

            try
            {
                // Single throws when there is no "Default" entry and also when there are two or
                // more, and both cases are reported as missing. The state then stays Uninitialized
                // even though the fields above are already set.
                DefaultDeviceInfo = deviceInfos.Single(di => di.Name == "Default");
            }
            catch (Exception)
            {
                throw new InvalidOperationException("No default device info found.");
            }

            CoreState = CoreState.Initialized;
        }

        /// <summary>
        /// Scans the activity assemblies for an activity with the passed short name, instantiates it
        /// and activates it by invoking the Activate method, which raises the Activating and Activated
        /// events.
        /// This method returns as soon the activity prepared, but may not be fully activated yet.
        /// If the activated activity cannot be activated sticky, it will be activated non-sticky and
        /// launced using cancelation mode Keep.
        /// </summary>
        public Task ActivateActivityAsync(string activityType)
        {
            return _executor.ActivateActivityAsync(activityType, ActivationFlags.None);
        }

        /// <summary>
        /// Scans the executable assemblies with the passed short name, instantiates it
        /// and activates it by invoking the Activate method.
        /// This method returns as soon the executable is prepared and launced, may not be finished yet.
        /// If the activated executable cannot be activated sticky, it will be activated non-sticky and
        /// launced using cancelation mode Keep.
        /// </summary>
        public Task ActivateExecutableAsync(string executableType)
        {
            return _executor.ActivateExecutableAsync(executableType, ActivationFlags.None);
        }

        public IActivity GetActActivity()
        {
            return _executor.CurrentActivity;
        }

        /// <summary>
        /// Binds the core initially to the dsm.
        /// </summary>
        public async Task BindToDsm()
        {
            // Only valid once, straight after Initialize; a second call throws because the state
            // has moved on to Ready.
            if (CoreState != CoreState.Initialized)
            {
                throw new InvalidOperationException();
            }

            // Skills are applied before the session is injected, and ApplyUserSkills reads
            // _dsmSession.User, so the session must be assigned first.
            _dsmSession = await _dsmService.GetDsmSessionAsync();
            ApplyUserSkills();

            // Injecting the session into the core container makes it available to every instance
            // resolved later, including those from device child containers.
            _coreContainer.Inject(_dsmSession);

            CoreState = CoreState.Ready;
        }

        /// <summary>
        /// Raises the CoreStateChanged event with the unchanged state.
        /// </summary>
        public void UpdateCoreState()
        {
            CoreState = CoreState;
        }

        private void ApplyUserSkills()
        {
            var hasProtoBufSimulator = false;
            var hasDrabeBexSimulator = false;

            // Skills go only to descriptions of the concrete DeviceInfo type; for other
            // IDeviceInfo implementations the cast yields null and the call is skipped.
            for (var i = _deviceInfos.Length - 1; i >= 0; i--)
            {
                (_deviceInfos[i] as DeviceInfo.DeviceInfo)?.ApplySkills(_dsmSession.User.Skills.ToArray());

            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (var searcher = new ManagementClass("Win32_PnPEntity"))
                    {
                        foreach (var obj in searcher.GetInstances())
                        {
                            var classGuid = obj.GetPropertyValue("ClassGuid");
                            if (classGuid == null) continue;

                            // Only devices with one of these two class identifiers are checked by
                            // caption; everything else is skipped.
                            if (classGuid.ToString().ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}" &&
                                classGuid.ToString().ToUpper() != "{28A57F37-88BD-4753-BAA0-B013AA31C51B}") continue;

                            var caption = obj.GetPropertyValue("Caption").ToString();

                            if (caption.Contains("com0com"))
                            {
                                hasProtoBufSimulator = true;
                            }
                            if (caption.Contains("ELTIMA Virtual Serial Port"))
                            {
                                hasDrabeBexSimulator = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            });

            // One of three priority lists is picked from the two flags; the names are compared
            // with each connector's short type name, and names with no matching connector are
            // ignored.
            bool foundConnectorToMove = false;
            List<string> connectorsSortedByBarcode;
            if (hasProtoBufSimulator && !hasDrabeBexSimulator)
            {
                connectorsSortedByBarcode = new List<string>
                {
                    "UsbSicsConnector",
                    "SevenServiceUsbConnector",
                    "G5EthernetConnector",
                    "LanSicsConnector",
                    "CheckweigherConnector",
                    "AnaUsbConnector",
                    "JalraRioUsbConnector",
                    "SevenServiceRs232Connector",
                    "Rs2321200SicsConnector",
                    "ServiceModeRs232SicsConnector",
                    "JalraRioRs232Connector"
                };
            }
            else if (hasDrabeBexSimulator)
            {
                connectorsSortedByBarcode = new List<string>
                {
                    "UsbSicsConnector",
                    "SevenServiceUsbConnector",
                    "G5EthernetConnector",
                    "LanSicsConnector",
                    "CheckweigherConnector",
                    "AnaUsbConnector",
                    "JalraRioUsbConnector",
                    "JalraRioRs232Connector",
                    "ServiceModeRs232SicsConnector",
                    "SevenServiceRs232Connector",
                    "Rs2321200SicsConnector"
                };
            }
            else
            {
                connectorsSortedByBarcode = new List<string>
                {
                    "UsbSicsConnector",
                    "SevenServiceUsbConnector",
                    "LanSicsConnector",
                    "G5EthernetConnector",
                    "CheckweigherConnector",
                    "AnaUsbConnector",
                    "JalraRioUsbConnector",
                    "Rs2321200SicsConnector",
                    "ServiceModeRs232SicsConnector",
                    "SevenServiceRs232Connector",
                    "JalraRioRs232Connector"
                };
            }

            // The list is reversed and each entry is moved to the front, so the first name ends up
            // first. For example, with [X, Y] reversed to [Y, X], moving Y and then X gives X, Y,
            // and the rest keep their earlier order.
            connectorsSortedByBarcode.Reverse();
            foreach (var item in connectorsSortedByBarcode)
            {
                MoveConnectorToFront(item);
            }

            // The loop runs backwards so that RemoveAt does not shift connectors that have not
            // been visited yet.
            for (var i = _connectors.Count - 1; i >= 0; i--)
            {
                string connectorName = _connectors[i].GetType().FullName;

                // The connector counts as usable when at least one device description that names
                // its full type has groups, meaning the user has rights to it after ApplySkills.
                if (_deviceInfos.ToList().Where(o => o.ConnectorInfos.Any(u => u.Type.Equals(connectorName))).ToList().Any(d => d.Groups.Any()))
                {
                    // A usable connector that connects without configuration means automatic
                    // scanning stays possible, so the removal pass below is skipped.
                    if (!_connectors[i].RequiresConfiguration)
                    {
                        foundConnectorToMove = true;
                    }
                }
                else
                {
                    // Unusable connectors that need configuration, or that have this name, are
                    // removed; unusable auto connectors stay for now.
                    if (_connectors[i].RequiresConfiguration || _connectors[i].Name== "Rs232SicsConnector")
                    {
                        _connectors.RemoveAt(i);
                    }
                }
            }
            // When no usable auto connector was found, every auto connector is removed, so only
            // connectors that require configuration remain and ConnectAsync without a connector
            // then has nothing to scan.
            if (!foundConnectorToMove)
            {
                for (var i = _connectors.Count - 1; i >= 0; i--)
                {
                    if (!_connectors[i].RequiresConfiguration)
                    {
                        _connectors.RemoveAt(i);
                    }
                }
            }

        }

        private void MoveConnectorToFront(string connectorName)
        {
            int index;
            try {
                // First throws when no connector has this short type name; that case becomes -1
                // and the call does nothing.
                index = _connectors.IndexOf(_connectors.First(connector => connector.GetType().Name == connectorName));
            } catch (Exception){
                index = -1;
            }
            if (index >= 0)
            {
                var connectorTmp = _connectors[index];
                // Shifts the earlier entries one slot to the right and puts the moved one at index
                // 0. For example, [A, B, C] moving C gives [A, A, B] and then [C, A, B].
                for (var i = index; i > 0; i--)
                {
                    _connectors[i] = _connectors[i - 1];
                }

                _connectors[0] = connectorTmp;
            }
        }

        public bool IsSupportedDevice(IDsmDevice device)
        {
            // Descriptions without SupportedModels are skipped; the device is matched on its model
            // name only.
            return _deviceInfos.Any(deviceInfo =>
              deviceInfo.SupportedModels != null &&
              deviceInfo.SupportedModels.Any(model => model.Name == device.ModelName));
        }

        /// <summary>
        /// Only valid in IdentifyingDevice, which ConnectInternal enters when a serial number did
        /// not resolve to one DSM device, and LoadDeviceOffline enters too.
        /// </summary>
        public async Task ConfirmDeviceIdentification(IDsmDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (CoreState != CoreState.IdentifyingDevice)
            {
                throw new InvalidOperationException();
            }

            try
            {
                await LoadDeviceInternal(device);
            }
            catch (Exception)
            {
                // A failed load is followed by a full unload, which disposes the partly built
                // child container and any open connection and leaves the core Ready before the
                // error is rethrown.
                await UnloadDeviceAsync(CancellationToken.None);
                throw;
            }

            _context.DsmDevice = device;
            // A context without a connector comes from LoadDeviceOffline, so the device ends up
            // Disconnected and can then be connected with ReconnectAsync or ConnectAsync.
            if(_context.Connector == null)
            {
                CoreState = CoreState.Disconnected;
            }
            else
            {
                SetMenuVisibility(false);
                CoreState = CoreState.Connected;
            }

            // The default activity starts sticky in both the Connected and the Disconnected case;
            // the menu is shown again afterwards and a refresh notifies listeners of the new
            // visibility.
            if (_context.DefaultActivityInfo != null)
            {
                await _executor.ActivateActivityAsync(_context.DefaultActivityInfo, ActivationFlags.StartSticky);
            }

            SetMenuVisibility(true);
            RefreshCoreState();
        }

        public Task ReconnectAsync(CancellationToken cancellationToken)
        {
            if (CoreState != CoreState.Disconnected)
            {
                throw new InvalidOperationException();
            }
            // Reuses the connector remembered in the context; with an offline-loaded context it is
            // null, and ConnectInternal then tries the device's own connectors.
            return ConnectInternal(cancellationToken, _context.Connector);
        }

        public Task ConnectAsync(CancellationToken cancellationToken)
        {
            if (CoreState != CoreState.Ready && CoreState != CoreState.Disconnected)
            {
                throw new InvalidOperationException();
            }
            return ConnectInternal(cancellationToken, null);
        }

        public Task ConnectAsync(CancellationToken cancellationToken, IConnector connector)
        {
            if (CoreState != CoreState.Ready && CoreState != CoreState.Disconnected)
            {
                throw new InvalidOperationException();
            }
            // Once a context already remembers a connector, an explicit connector is rejected
            // here, and ReconnectAsync is the way to reconnect.
            if (CoreState == CoreState.Disconnected && _context.Connector != null)
            {
                throw new InvalidOperationException();
            }
            return ConnectInternal(cancellationToken, connector);
        }

        private IList<IConnector> ConnectorsForDevice()
        {
            if (Context == null)
            {
                throw new InvalidOperationException();
            }
            var list = new List<IConnector>();
            foreach (var info in Context.DeviceInfo.ConnectorInfos)
            {
                // Follows the order of the description's ConnectorInfos. Single throws
                // InvalidOperationException when none, or more than one, of the current connectors
                // has the listed full type name.
                var connector = Connectors.Single(c =>
                {
                    string fullName = c.GetType().FullName;
                    return fullName != null && fullName.Equals(info.Type);
                });
                list.Add(connector);
            }
            return list;
        }

        private async Task ConnectInternal(CancellationToken cancellationToken, IConnector connector)
        {
            // The entry state is kept so the catch block can restore it; it also decides whether
            // the default activity starts after an automatic load.
            var entryState = CoreState;

            IList<IConnector> connectorsToTry;
            // ensure that there is a context.
            if (_context == null)
            {
                // No device is loaded yet, so a scan either uses the single given connector or
                // every remaining connector that needs no configuration.
                CoreState = CoreState.ScanningForDevice;

                // without an active context, we can try all auto-erect connectors.
                connectorsToTry = connector != null ? new[] { connector } : _connectors.Where(c => !c.RequiresConfiguration).ToArray();
            }
            else
            {
                // with an existing context, try the connectors of the loaded device.
                if (connector != null)
                {
                    connectorsToTry = new List<IConnector>() { connector };
                }
                else
                {
                    connectorsToTry = ConnectorsForDevice();
                    // When every connector of the loaded device needs configuration, the caller
                    // gets the list in the exception so it can pick and configure one.
                    if (connectorsToTry.All(c => c.RequiresConfiguration))
                    {
                        throw new ConnectorConfigurationException(Properties.CoreText.ConnectionRequiresConfiguration,
                            connectorsToTry);
                    }
                }

                CoreState = CoreState.Connecting;
            }

            try
            {


                // find the device.
                var deviceInfo = await GetConnectionAsync(connectorsToTry, cancellationToken);

                // A null result means no connector found a device.
                if (deviceInfo == null)
                {
                    throw new ConnectorNoDeviceFoundException(Properties.CoreText.CheckInstrumentIfConnectedLong);
                }

                // Item1 is the connector that found the device and Item2 is the open connection;
                // the failure handler is attached before any later step can throw.
                Connection = deviceInfo.Item2;
                Connection.ConnectionFailed += ConnectorConnectionFailed;

                if (_context == null)
                {
                    _context = new Context();
                    _context.Connector = deviceInfo.Item1;
                    
                    // A serial number lets the device be looked up in DSM; without one the flow
                    // stops in IdentifyingDevice with the connection open and the connector
                    // remembered.
                    if (!string.IsNullOrEmpty(Connection.DeviceIdentification.SerialNumber))
                    {
                        var devices = await _dsmService.GetDsmDevices(Connection.DeviceIdentification.SerialNumber);
                        // Each early return leaves the connection open and the context holding
                        // only the connector, so ConfirmDeviceIdentification can finish the load.
                        if (devices.Length < 1)
                        {
                            CoreState = CoreState.IdentifyingDevice;
                            return;
                        }

                        // Several DSM devices are accepted only when exactly one has the connected
                        // model name. For example, entries with models M and N and a connection
                        // reporting M give a count of 1, so the flow goes on and Single below
                        // picks the M entry.
                        if (devices.Length != 1 && devices.Count(d => d.ModelName == Connection.DeviceIdentification.ModelName) != 1)
                        {
                            CoreState = CoreState.IdentifyingDevice;
                            return;
                        }

                        // A single DSM entry must also match the model name, otherwise the device
                        // is left for manual identification.
                        if (devices.Length == 1 && devices.First().ModelName != Connection.DeviceIdentification.ModelName)
                        {
                            CoreState = CoreState.IdentifyingDevice;
                            return;
                        }

                        _context.DsmDevice = devices.Single(d => d.ModelName == Connection.DeviceIdentification.ModelName);
                        try
                        {
                            await LoadDeviceInternal(_context.DsmDevice);
                        }
                        catch (Exception)
                        {
                            // The half-built context is dropped so the retry after the catch
                            // starts with a fresh scan; the catch below closes the connection and
                            // restores the entry state.
                            _context = null;
                            throw;
                        }

                        // As in ConfirmDeviceIdentification: the device is connected before the
                        // default activity starts, with the menu hidden meanwhile.
                        SetMenuVisibility(false);
                        CoreState = CoreState.Connected;

                        // The default activity is only started for a fresh connect from Ready, not
                        // when reconnecting from Disconnected.
                        if (entryState == CoreState.Ready && _context.DefaultActivityInfo != null)
                        {
                            await _executor.ActivateActivityAsync(_context.DefaultActivityInfo, ActivationFlags.StartSticky);
                        }

                        SetMenuVisibility(true);
                        RefreshCoreState();
                        return;
                    }

                    CoreState = CoreState.IdentifyingDevice;
                    return;

                }
                // Reconnect path: the loaded device keeps its context and only records which
                // connector succeeded.
                _context.Connector = deviceInfo.Item1;
                CoreState = CoreState.Connected;
            }
            catch (Exception e)
            {
                // Unhooks and closes the connection first, so a later failure event cannot reach a
                // core that has returned to its entry state.
                if (Connection != null)
                {
                    Connection.ConnectionFailed -= ConnectorConnectionFailed;
                    await Connection.CloseAsync(cancellationToken);
                    Connection.Dispose();
                    Connection = null;
                }
                CoreState = entryState;
                Logger.Error(e);
                throw;
            }
        }

        private async Task<Tuple<IConnector, IConnection>> GetConnectionAsync(IEnumerable<IConnector> connectors,
            CancellationToken cancellationToken)
        {
            // Connectors are tried one at a time in the given order, and the first one that
            // returns a connection wins.
            foreach (var connector in connectors)
            {
                // Each connector is only given the device descriptions that list its full type
                // name; connectors with none are skipped without a scan.
                List<PRIRONOR.Calralio.DeviceInfo.IDeviceInfo> deviceInfosToUse = _deviceInfos.Where(
                i => i.ConnectorInfos.Any(j => j.Type.Equals(connector.GetType().FullName))).ToList();
                if (!deviceInfosToUse.Any())
                {
                    Logger.Warn("No devices declared for connector " + connector.GetType().Name + ", skipping detection.");
                    continue;
                }

                Logger.Info("Start finding device from connector " + connector.GetType().Name);
                var connection = await connector.FindDeviceAsync(cancellationToken, deviceInfosToUse);
                if (connection != null)
                {
                    Logger.Info("Connector " + connector.GetType().Name + " found device '" + connection.DeviceIdentification.ModelName + "'.");
                    return new Tuple<IConnector, IConnection>(connector, connection);
                }

                Logger.Info("Connector " + connector.GetType().Name + " did not find a device.");
            }

            return null;
        }

        /// <summary>
        /// An async void event handler, so every exception is caught here; one that escaped would
        /// not reach the connection that raised the event.
        /// </summary>
        private async void ConnectorConnectionFailed(object sender, EventArgs e)
        {
            try
            {
                // A failure while connected or connecting closes the connection and keeps the
                // loaded device in Disconnected; in any other state the whole device is unloaded.
                if (CoreState == CoreState.Connected || CoreState == CoreState.Connecting)
                {
                    try
                    {
                        await DisconnectInternal(CancellationToken.None);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    finally
                    {
                        // Set in finally so the core reaches Disconnected even when closing fails.
                        CoreState = CoreState.Disconnected;
                    }
                }
                else
                {
                    // UnloadDeviceAsync throws in states it does not accept, and the outer catch
                    // only logs it.
                    await UnloadDeviceAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public async Task DisconnectAsync(CancellationToken cancellationToken)
        {
            if (CoreState != CoreState.Connected)
            {
                throw new InvalidOperationException();
            }

            // Disconnecting is only visible to listeners while the close runs; finally always
            // moves on to Disconnected, and any close error still reaches the caller.
            CoreState = CoreState.Disconnecting;
            try
            {
                await DisconnectInternal(cancellationToken);
            }
            finally
            {
                CoreState = CoreState.Disconnected;
            }
        }

        private async Task DisconnectInternal(CancellationToken cancellationToken)
        {
            // Requires a non-null Connection. The handler is removed first so that closing the
            // connection cannot trigger ConnectorConnectionFailed again.
            Connection.ConnectionFailed -= ConnectorConnectionFailed;
            try
            {
                await Connection.CloseAsync(cancellationToken);
            }
            finally
            {
                // Dispose errors are only logged, so Connection is still cleared and a later
                // connect starts without a connection.
                try
                {
                    Connection?.Dispose();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }

                Connection = null;
            }
        }

        public void LoadDeviceOffline()
        {
            if (CoreState != CoreState.Ready)
            {
                throw new InvalidOperationException();
            }

            // An empty context without connector or DSM device; ConfirmDeviceIdentification later
            // loads the chosen device into it and ends in Disconnected.
            _context = new Context();
            CoreState = CoreState.IdentifyingDevice;
        }


        private async Task LoadDeviceInternal(IDsmDevice dsmDevice)
        {
            var list = new List<IDeviceInfo>();
            // Collects every description that lists the DSM device's model name; descriptions
            // without SupportedModels are skipped.
            foreach (var info in _deviceInfos)
            {
                if (info.SupportedModels != null)
                {
                    if (info.SupportedModels.Any(model => model.Name == dsmDevice.ModelName))
                    {
                        list.Add(info);
                    }
                }
            }

            if (list.Count > 1)
            {
                Logger.Warn($"More than one device defined for model name {dsmDevice.ModelName}");
            }

            if (list.Count < 1)
            {
                throw new Exception(Properties.CoreText.DeviceNotSupported);
            }

            // With several matches only the first in _deviceInfos order is loaded, after the
            // warning above.
            await LoadDeviceInternal(list.First());
        }

        private async Task LoadDeviceInternal(IDeviceInfo deviceInfo)
        {
            // A description without groups gives the user no access; ApplyUserSkills is what
            // decides the groups.
            if (!deviceInfo.Groups.Any())
            {
                throw new Exception(Properties.CoreText.NoAccessRights);
            }

            // Needs an existing _context; the caller's catch handles a failure from here, and
            // UnloadDeviceAsync accepts the LoadingDevice state for that cleanup.
            CoreState = CoreState.LoadingDevice;

            // load the device and it's corresponding services
            await Task.Run(() =>
            {
                // The child container is built and configured on a thread-pool thread; it inherits
                // the core registrations and adds the device's types and the auxiliary types.
                _context.Container = _coreContainer.CreateChildContainer();
                _context.Container.Configure(
                    _configExpression =>
                        _configExpression.AddRegistry(new DeviceTypeRegistry(_deploymentInfo,
                            deviceInfo, _auxiliaryTypes, _coreContainer)));
            });
            try
            {
                // Any resolution failure is replaced by one fixed message, and the inner exception
                // is not kept.
                _context.Device = _context.Container.GetInstance<IDevice>();
            }
            catch (Exception)
            {
                throw new Exception("The loaded device does not provide an IDevice implementation.");
            }
            // Without a DefaultItem the context keeps whatever DefaultActivityInfo it already had,
            // which for a new context is null.
            if (deviceInfo.DefaultItem != null)
            {
                _context.DefaultActivityInfo = deviceInfo.DefaultItem;
            }
            // DeviceInfo is set last, so a context that has it went through the whole load;
            // ConnectorsForDevice and the tool cleanup in UnloadDeviceAsync read it.
            _context.DeviceInfo = deviceInfo;
        }

        public async Task UnloadDeviceAsync(CancellationToken cancellationToken)
        {
            // Accepted from every resting state and from LoadingDevice, so a failed load can be
            // cleaned up; transient states such as Connecting are rejected.
            if (CoreState != CoreState.Connected && CoreState != CoreState.Disconnected
                && CoreState != CoreState.IdentifyingDevice
                && CoreState != CoreState.Ready && CoreState != CoreState.LoadingDevice)
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Sticky activities are cancelled first, before the device's tools, closing
                // handler and connection go away.
                await _executor.CancelAsync(CancelationMode.CancelSticky);

                // Tools are collected first and removed afterwards, because changing RunningTools
                // while enumerating it throws. Only tools whose type the loaded description lists
                // are stopped.
                var toRemove = new List<ITool>();
                foreach (var tool in RunningTools)
                {
                    if (_context?.DeviceInfo != null && _context.DeviceInfo.ToolInfos.Any(toolInfo => toolInfo.Type == tool.GetType().FullName))
                    {
                        toRemove.Add(tool);
                    }
                }

                foreach (var item in toRemove)
                {
                    RunningTools.Remove(item);
                    item.Stop();
                }

                // The closing handler and the record service shutdown run while the connection is
                // still open.
                await PerformContextExitActions();

                if (Connection != null)
                {
                    await DisconnectInternal(cancellationToken);
                }
            }
            finally
            {
                // The finally block runs even if an earlier step throws, so the child container is
                // disposed and the core returns to Ready. Listeners see UnloadingDevice and then
                // Ready back to back.
                CoreState = CoreState.UnloadingDevice;
                _context?.Container?.Dispose();
                _context = null;
                CoreState = CoreState.Ready;
                // A forced collection after the device container and context are released.
                GC.Collect();

            }
        }

        private async Task PerformContextExitActions()
        {
            // Errors from the closing handler are only logged, so the record service shutdown
            // below still runs.
            if (_context?.ClosingHandler != null)
            {
                try
                {
                    await _context.ClosingHandler(CancellationToken.None);
                }
                catch (Exception e)
                {
                    Logger.Error("A context closing handler threw an exception", e);
                }
            }

            // The registered IRecordService must be the concrete RecordService; any other
            // implementation makes this cast throw.
            await ((RecordService)_coreContainer.GetInstance<IRecordService>()).Shutdown();
        }

        public async Task Shutdown()
        {
            //shut down the executor
            await _executor.ShutdownAsync();
            // The executor is shut down first, so no activity is running while the context exit
            // actions and the disconnect run.
            await PerformContextExitActions();
            // Only a Connected core is disconnected here, and disconnect errors are only logged so
            // the container is still disposed.
            if (CoreState == CoreState.Connected)
            {
                try
                {
                    await DisconnectAsync(CancellationToken.None);
                }
                catch (Exception e)
                {
                    Logger.Error("An exception was thrown during disconnect", e);
                }
            }

            _coreContainer.Dispose();
            CoreState = CoreState.Shutdowned;
            Logger.Info("Core shutted down.");
        }

        public T RetrieveInstance<T>(string name)
        {
            try
            {
                // The device's child container is used while a device is loaded, so device
                // registrations win and core registrations are still reached through the parent.
                if (_context?.Container != null)
                {
                    return _context.Container.GetInstance<T>(name);
                }
                return _coreContainer.GetInstance<T>(name);
            }
            catch (StructureMapConfigurationException ex)
            {
                // StructureMap configuration errors keep their own context text as the message;
                // every other error gets a generic message with the original as the inner
                // exception.
                throw new ConfigurationException(ex.Context, ex);
            }
            catch (Exception e)
            {
                throw new ConfigurationException(
                    "The requested instance cannot be retrieved due to a configuration error", e);
            }
        }

        public T RetrieveInstance<T>(string name, string argumentName, object argument)
        {
            try
            {
                if (_context?.Container != null)
                {
                    // Supplies an explicit value for the constructor parameter named argumentName
                    // when building the named instance.
                    return _context.Container.With(argumentName).EqualTo(argument).GetInstance<T>(name);
                }
                return _coreContainer.With(argumentName).EqualTo(argument).GetInstance<T>(name);
            }
            catch (Exception e)
            {
                throw new ConfigurationException(
                    "The requested instance cannot be retrieved due to a configuration error", e);
            }
        }

        /// <summary>
        /// Retrieves a tool and starts it
        /// </summary>
        /// <param name="toolType">The tool type name</param>
        public async Task StartToolAsync(string toolType)
        {
            // The same tool type counts as running only when the container returns an instance
            // equal to the one in RunningTools.
            var tool = RetrieveInstance<ITool>(toolType);
            if (RunningTools.Contains(tool))
            {
                throw new InvalidOperationException("Tool " + toolType + " is already started.");
            }

            // The tool is started before it is tracked, so a tool whose Start throws is neither
            // subscribed nor added.
            await tool.Start(CancellationToken.None);
            tool.PropertyChanged += Tool_PropertyChanged;
            RunningTools.Add(tool);

        }

        /// <summary>
        /// Stops a running tool with the given name
        /// </summary>
        /// <param name="toolType">Tool type name</param>
        public void StopTool(string toolType)
        {
            var tool = RetrieveInstance<ITool>(toolType);
            if (!RunningTools.Contains(tool))
            {
                throw new InvalidOperationException("Tool " + toolType + " is not running.");
            }

            // Removed before stopping, so Tool_PropertyChanged finds nothing left to remove when
            // the tool reports Stopped.
            RunningTools.Remove(tool);
            tool.Stop();
            tool.PropertyChanged -= Tool_PropertyChanged;

        }

        private void Tool_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ToolState changes matter; a tool that stops by itself is unsubscribed and
            // removed, so it can be started again later.
            if (e.PropertyName == nameof(ITool.ToolState))
            {
                var tool = (ITool)sender;

                if (tool.ToolState == ToolState.Stopped)
                {
                    tool.PropertyChanged -= Tool_PropertyChanged;
                    RunningTools.Remove(tool);
                }
            }
        }

        public IEnumerable<IToolInfo> ToolInfos { get; } =new List<IToolInfo>();

        /// <summary>
        /// Tools started through StartToolAsync; UnloadDeviceAsync stops and removes those that
        /// belong to the loaded device.
        /// </summary>
        public ObservableCollection<ITool> RunningTools { get; } = new ObservableCollection<ITool>();

        public IActivity CreateActivity(Type type)
        {
            // Activities are resolved as named instances under their full type name, from the
            // device container when a device is loaded.
            return RetrieveInstance<IActivity>(type.FullName);

        }

        public string GetActivityDisplayName(Type type)
        {
            return GetActivityDisplayName(type.FullName);
        }

        public string GetActivityDisplayName(string fullTypeName)
        {
            try
            {
                // Searches the first group that has an item with this type, then the ungrouped
                // items, and translates the item's DisplayName.
                return
                    LocalizationManager.Translate(
                        _context.DeviceInfo.Groups.First(g => g.Items.Any(i => i.Type == fullTypeName))
                            .Items.First(i => i.Type == fullTypeName)
                            .DisplayName);
            }
            catch (Exception)
            {
                // Any failure, including a missing match or no loaded context, falls back to the
                // ungrouped items.
                try
                {
                    return
                        LocalizationManager.Translate(
                            _context.DeviceInfo.UnGroupedItems.First(i => i.Type == fullTypeName)
                                .DisplayName);
                }
                catch (Exception)
                {
                    // An empty string is returned when neither search finds the type.
                    return "";
                }
            }
        }

        public void SetMenuVisibility(bool isVisible)
        {
            // Only stores the flag; listeners learn of the change through a later
            // RefreshCoreState.
            IsMenuVisible = isVisible;
        }

        public void RefreshCoreState()
        {
            // Same as UpdateCoreState: assigning the current state raises CoreStateChanged without
            // a transition.
            CoreState = CoreState;
        }

        public bool GetMenuVisibility()
        {
            return IsMenuVisible;
        }
    }
}
