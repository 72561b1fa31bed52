/*
 * Passes balance requests (names, service mode, reports, properties and files) to the connection
 * that the core currently holds. Each call looks that connection up again, so no connection is
 * stored here. The only local state is three properties, and they change only when
 * UpdateContentAsync runs. The manufacturer is a fixed answer that needs no connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Ana.Connector;
using PRIRONOR.Lance.Platform.Services;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana
{
    /// <summary>
    /// Thin wrapper that forwards device calls to the core's current USB connection.
    /// </summary>
    public class AnaUsbDevice : IAnaUsbDevice
    {
        
        /// <summary>
        /// The core owns the connection, so every forwarding call depends on the core still holding
        /// an AnaUsbConnection at the moment of the call.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Set only by UpdateContentAsync; stays null until that method has completed its first
        /// step.
        /// </summary>
        public string BalanceModel { get; private set; }
        public string SerialNumber { get; private set; }
        public InstrumentInfo InstrumentInfo { get; private set; }

        /// <summary>
        /// Read on every call, so a connection swapped or dropped on the core is picked up;
        /// anything that is not an AnaUsbConnection throws InvalidOperationException.
        /// </summary>
        private AnaUsbConnection Connection
        {
            get
            {
                var result = _core.Connection as AnaUsbConnection;
                if (result == null)
                {
                    throw new InvalidOperationException();
                }
                return result;
            }
        }

        public AnaUsbDevice(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _core = core;
            // Registers the Ana text resources with the localization manager under the "Ana" key
            // each time an instance is built, before any device call is made.
            LocalizationManager.RegisterResourceManager(Properties.AnaText.ResourceManager, "Ana");
        }

        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            // Answered locally without touching Connection, so it succeeds even when the core
            // holds no USB connection.
            return Task.FromResult("Synerex Alnolor");
        }

        public async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
           // Because this method is async, the InvalidOperationException from Connection is placed
           // on the returned task instead of being thrown at the call site.
           return await Connection.GetModelNameAsync(cancellationToken);
        }

        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return await Connection.GetSerialNumberAsync(cancellationToken);
        }

        /// <summary>
        /// Returns a null task rather than a completed one, so awaiting the result throws.
        /// </summary>
        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            return null;
        }
        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public async Task CloseAsync(CancellationToken cancellationToken)
        {
            await Connection.CloseAsync(cancellationToken);
        }

        public async Task<bool> EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            // The user name is passed through unchanged, and the bool comes straight from the
            // connection with no check here.
            return await Connection.EnterServiceAsync(cancellationToken, userName);
        }

        public async Task<bool> LeaveServiceAsync(CancellationToken cancellationToken)
        {
            return await Connection.LeaveServiceAsync(cancellationToken);
        }

        public async Task<ServiceState> GetServiceStateAsync(CancellationToken cancellationToken)
        {
            return await Connection.GetServiceStateAsync(cancellationToken);
        }

        public async Task<string[]> GetListOfReportsAsync(CancellationToken cancellationToken)
        {
            // The array is returned as the connection gives it; callers must handle null or an
            // empty array.
            return await Connection.GetListOfReportsAsync(cancellationToken);
        }

        public async Task<string> GetPropertyAsync(CancellationToken cancellationToken, string path)
        {
            return await Connection.GetPropertyAsync(cancellationToken, path);
        }

        public async Task<byte[]> GetFileAsync(CancellationToken cancellationToken, string fileName)
        {
            return await Connection.GetFileAsync(cancellationToken, fileName);
        }

        /// <summary>
        /// Three sequential calls over the connection; if one fails the properties already set keep
        /// their new values and the rest keep the old.
        /// </summary>
        public async Task UpdateContentAsync(CancellationToken cancellationToken)
        {
            // Model and serial go through the public getters, which read Connection again; if the
            // core swaps connections between steps, the three values can come from different
            // connections.
            BalanceModel = await GetModelNameAsync(cancellationToken);
            SerialNumber = await GetSerialNumberAsync(cancellationToken);

            // Instrument info has no public getter here, so it is read straight from the
            // connection.
            InstrumentInfo = await Connection.GetInstrumentInfoAsync(cancellationToken);
        }
    }
}
