namespace PRIRONOR.Calralio.Peripherals
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Sics;

    /// <summary>
    /// This class implements methods used to read data from the connected balance.
    /// </summary>
    public class PeripheralInstrumentData : IPeripheralInstrumentData, IDevice, ISharedExtension
    {
        #region Private fields

        /// <summary>
        /// The SICS client.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        /// <summary>
        /// The software version.
        /// </summary>
        private string _swVersion;

        /// <summary>
        /// The balance type name.
        /// </summary>
        private string _tdnr;

        #endregion

        /// <summary>
        /// Initializes a new instance of the PeripheralInstrumentData class.
        /// </summary>
        /// <param name="sicsClient">
        /// The sicsClient.
        /// </param>
        public PeripheralInstrumentData(ISicsClient sicsClient)
        {
            // A null client is rejected here so every read and write command below can use it
            // without checking.
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            this._sicsClient = sicsClient;
            PRIRONOR.Calralio.Localization.LocalizationManager.RegisterResourceManager(Properties.PeripheralsText.ResourceManager, "Peripherals");
            PRIRONOR.Calralio.Localization.LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
        }

        /// <summary>
        /// Retrieves the instrument type.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The task if successful.
        /// </returns>
        public virtual async Task<string> GetInstrumentType(CancellationToken cancellationToken)
        {
            // I2 is sent with the same arguments as GetModelNameAsync, so both always return the
            // same reply.
            return await new SingleStringReadCommand(this._sicsClient, "I2").ExecuteAsync(cancellationToken, true);
        }

        /// <summary>
        /// Retrieves the instrument software version.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken.
        /// </param>
        /// <returns>
        /// The task if successful.
        /// </returns>
        public virtual async Task<string> GetSwVersion(CancellationToken cancellationToken)
        {
            // Each call sends a fresh I3 request; the cached field only carries the result out of
            // the helper, not between calls.
            await this.GetSwVersionAndTdnr(cancellationToken);
            return this._swVersion;
        }

        /// <summary>
        /// Retrieves the instrument type name.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken.
        /// </param>
        /// <returns>
        /// The task if successful.
        /// </returns>
        public virtual async Task<string> GetTdnr(CancellationToken cancellationToken)
        {
            // Reading the type name sends its own I3 request, so calling both getters queries the
            // device twice.
            await this.GetSwVersionAndTdnr(cancellationToken);
            return this._tdnr;
        }

        #region IDevice

        /// <inheritdoc />
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult("Synerex Alnolor");
        }

        /// <inheritdoc />
        public async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(this._sicsClient, "I2").ExecuteAsync(cancellationToken, true);
        }

        /// <inheritdoc />
        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(this._sicsClient, "I4").ExecuteAsync(cancellationToken, true);
        }

        /// <inheritdoc />
        public Task SetSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
        {
            // The serial number is passed as one argument of the XP0304 write command; no length
            // or format check happens before sending.
            return new StatusCommand(this._sicsClient, "XP0304").AddArgument(serialNumber)
                                                    .ExecuteAsync(cancellationToken, true, true);
        }

        /// <inheritdoc />
        public async Task RestartAsync(CancellationToken cancellationToken)
        {
            // The restart command drops the connection, so a connector error here is treated as a
            // completed restart.
            try
            {
                await new Xp0400Command(this._sicsClient).ExecuteAsync(cancellationToken, true, true);
            }
            catch (Connector.ConnectorException)
            {
                // communication channel gets interrupted on instrument restart, ignore the exception
            }
        }

        /// <summary>
        /// A peripheral has no service mode: connecting and disconnecting ask the user nothing.
        /// </summary>
        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken) => Task.FromResult<UserInteraction>(null);

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken) => Task.FromResult(0);

        #endregion

        /// <summary>
        /// Method that reads the instrument version and type name.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken.
        /// </param>
        /// <returns>
        /// The task if successful.
        /// </returns>
        private async Task GetSwVersionAndTdnr(CancellationToken cancellationToken)
        {
            string i3Result = await new SingleStringReadCommand(this._sicsClient, "I3").ExecuteAsync(cancellationToken, true);
            // The I3 reply is expected as version, a space, then type name, as in "1.20 ABC".
            string[] tdnrVersion = i3Result.Split(' ');
            // A reply with no space leaves only one part, and reading index 1 below then throws
            // IndexOutOfRangeException.
            this._swVersion = tdnrVersion[0];
            this._tdnr = tdnrVersion[1];
        }
    }
}
