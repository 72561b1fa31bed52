using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Controls the main application flow in PRIRONOR.Calralio.
    /// </summary>
    public interface ICore
    {
        /// <summary>
        /// Raised when CoreState changes; subscribers read the new value from CoreState since the
        /// event carries no data.
        /// </summary>
        event EventHandler CoreStateChanged;

        /// <summary>
        /// Gets the current state of the core.
        /// </summary>
        CoreState CoreState { get; }

        /// <summary>
        /// Gets all available connectors.
        /// </summary>
        IEnumerable<IConnector> Connectors { get; }

        /// <summary>
        /// Gets all available tool infos.
        /// </summary>
        IEnumerable<IToolInfo> ToolInfos { get; }

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        IConnection Connection { get; }

        /// <summary>
        /// Gets the current DSM session.
        /// </summary>
        IDsmSession Session { get; }

        /// <summary>
        /// Gets the current context.
        /// </summary>
        IContext Context { get; }

        /// <summary>
        /// Gets the default DeviceInfo.
        /// </summary>
        IDeviceInfo DefaultDeviceInfo { get; }

        /// <summary>
        /// Determines whether there is a DeviceInfo associated with <paramref name="device"/>.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        bool IsSupportedDevice(IDsmDevice device);

        /// <summary>
        /// Get the display name for an <see cref="IActivity"/>
        /// </summary>
        string GetActivityDisplayName(System.Type type);

        /// <summary>
        /// Get the display name for an <see cref="IActivity"/>
        /// </summary>
        string GetActivityDisplayName(string fullTypeName);

        /// <summary>
        /// Activate an activity with the given type name.
        /// </summary>
        Task ActivateActivityAsync(string activityType);

        /// <summary>
        /// Activate an executable with the given type name.
        /// </summary>
        Task ActivateExecutableAsync(string executableType);

        /// <summary>
        /// Start a tool with the given type name.
        /// </summary>
        Task StartToolAsync(string toolType);

        /// <summary>
        /// Stop a tool with the given type name.
        /// </summary>
        void StopTool(string toolType);

        /// <summary>
        /// Load from device.
        /// </summary>
        void LoadDeviceOffline();

        /// <summary>
        /// Refreshes the presentation of the current core sate.
        /// </summary>
        void RefreshCoreState();
     
        /// <summary>
        /// Sets the visibility of the top navigation.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        void SetMenuVisibility(bool isVisible);

        /// <summary>
        /// Gets if the top navigation is visible or not
        /// </summary>
        /// <returns></returns>
        bool GetMenuVisibility();

        /// <summary>
        /// Gets the current Activity from ActivityStore.
        /// </summary>
        /// <returns></returns>
        IActivity GetActActivity();

        /// <summary>
        /// Connects through the core's own choice of connector; the token lets a long device search
        /// be abandoned.
        /// </summary>
        Task ConnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Connects through the given connector instead of letting the core choose one.
        /// </summary>
        Task ConnectAsync(CancellationToken cancellationToken, IConnector connector);

        /// <summary>
        /// Reconnects the current connection; the token cancels the attempt.
        /// </summary>
        Task ReconnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Disconnects from the device; the token cancels the shutdown steps.
        /// </summary>
        Task DisconnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Unloads the current device asynchronously; the token cancels the unload.
        /// </summary>
        Task UnloadDeviceAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Recomputes CoreState, which may raise CoreStateChanged.
        /// </summary>
        void UpdateCoreState();
    }
}
