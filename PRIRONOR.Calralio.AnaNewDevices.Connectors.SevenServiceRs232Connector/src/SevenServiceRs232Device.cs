namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceRs232Connector
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Connectors.ConnectorBaseClasses;
    using DeviceInfo;
    using Properties;

    /// <summary>
    /// Pure service device over RS232 interface on Seven
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceRs232Connector.ISevenServiceRs232Device" />
    public class SevenServiceRs232Device : ISevenServiceRs232Device
    {
        #region Fields

        /// <summary>
        /// The core
        /// </summary>
        private readonly ICore _core;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SevenServiceRs232Device"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <exception cref="ArgumentNullException"><paramref name="core"/> is <see langword="null"/>.</exception>
        public SevenServiceRs232Device(ICore core)
        {
            // Rejecting a null core here means the Connection getter never has to guard against
            // it.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            this._core = core;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// Connection in SevenServiceRs232Device was not a ServiceInterfaceConnection.
        /// </exception>
        public ServiceInterfaceConnection Connection
        {
            get
            {
                // The safe cast turns a missing connection or one of any other type into
                // InvalidOperationException instead of an InvalidCastException.
                var connection = this._core.Connection as ServiceInterfaceConnection;
                if (connection == null)
                {
                    throw new InvalidOperationException();
                }

                return connection;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{T}" />.
        /// </returns>
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the name of the model.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{T}" />.
        /// </returns>
        public Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the name of the serial number.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{T}" />.
        /// </returns>
        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// pure service doesn't have interactions
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{T}" />.
        /// </returns>
        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            return null;
        }

        /// <summary>
        /// Gets the exit service mode interaction.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task{T}" />.
        /// </returns>
        public Task<UserInteraction> GetExitServiceModeInteractionAsync(
            InteractionTrigger trigger,
            CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// pure service doesn't have interactions
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="interaction">The interaction.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
