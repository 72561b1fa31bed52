namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector
{
    using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
    using System;
    using System.Diagnostics.Contracts;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the Seven service USB device.
    /// </summary>
    public class SevenServiceUsbDevice : ISevenServiceUsbDevice
    {
        /// <summary>
        /// Holds a reference to the core object.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public ServiceInterfaceConnection Connection
        {
            get
            {
                // The connection is read from the core on every access, so it reflects whatever
                // connection the core holds at that moment.
                var protoConnection = _core.Connection as ServiceInterfaceConnection;

                if (protoConnection == null)
                {
                    // Thrown when the core has no connection or holds one that is not a
                    // ServiceInterfaceConnection.
                    throw new InvalidOperationException();
                }

                return protoConnection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SevenServiceUsbDevice"/> class.
        /// </summary>
        /// <param name="core">The pi core.</param>
        public SevenServiceUsbDevice(ICore core)
        {
            // The core is required because the Connection property reads from it on every call.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            this._core = core;
        }

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains .</returns>
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains .</returns>
        public Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains .</returns>
        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets an interaction for a specified trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the user interaction that is wanted by core.</returns>
        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            // Returns a null task rather than a task holding null, so awaiting it throws
            // NullReferenceException; callers must check the task itself for null.
            return null;
        }

        /// <summary>
        /// Gets the exit service mode interaction.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the exit service mode interaction.</returns>
        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes an interaction for a specified trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="interaction">The interaction.</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
    }
}
