/*
 * Implements the pH meter device interface over a SICS client by sending one text command per
 * query: I-commands for model, type and serial number, XP commands for the serial-number write and
 * the cluster ID, and XM commands for the service dates. The cluster-ID and service-date reads
 * first send a status command with a fixed numeric argument, then the read itself.
 * UpdateContentAsync refreshes the cached public properties in a fixed order and tolerates only a
 * failing next-service read.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Lance.Platform.Services;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Ana.pHMeter
{
    public class pHMeterDevice : IpHMeterDevice
    {
        #region Fields

        private readonly Logger logger = new Logger();

        protected ISicsClient SicsClient { get; private set; }
        /// <summary>
        /// Cached values filled by UpdateContentAsync; the nullable dates stay null when the device
        /// returns an unparseable date.
        /// </summary>
        public string BalanceModel { get; set; }
        public string SerialNumber { get; set; }
        public string ClusterID { get; set; }
        public DateTime? LastServiceDate { get; set; }
        public DateTime? NextServiceDate { get; set; }

        private readonly I14Reader _i14Reader = new I14Reader();
        public pHMeterInstrumentInfo InstrumentInfo { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The client is required because every command in this class is sent through it.
        /// </summary>
        public pHMeterDevice(ISicsClient sicsClient)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            SicsClient = sicsClient;
        }

        #endregion

        #region Methods

        #region Manufacturer

        /// <summary>
        /// Returns a fixed manufacturer string without contacting the device.
        /// </summary>
        public Task<string> GetManufacturerAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult("Synerex Alnolor");
        }

        #endregion

        #region I11 - Model-Name

        public virtual Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "I11").ExecuteAsync(cancellationToken);
        }

        public virtual async Task<string> GetInstrumentType(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(SicsClient, "I2").ExecuteAsync(cancellationToken);
        }

        #endregion

        #region I4 - Serial Number
        public virtual Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "I4").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Sends the serial number as the only argument of XP0304; a device rejection faults the
        /// task, and the serial-number activity maps that to its error state.
        /// </summary>
        public Task SetSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
        {
            return new StatusCommand(SicsClient, "XP0304", null)
                .AddArgument(serialNumber)
                .ExecuteAsync(cancellationToken);
        }
        #endregion

        #region Cluster ID
        public async Task<string> GetClusterIDAsync(CancellationToken cancellationToken)
        {
            try
            {
                // XP0000 must succeed before XP0314 is read. Any failure in either command,
                // including cancellation, is written to the console and an empty string is
                // returned instead of throwing.
                await new StatusCommand(SicsClient, "XP0000")
                    .AddArgument(4712)
                    .ExecuteAsync(cancellationToken, false);

                return await new SingleStringReadCommand(SicsClient, "XP0314")
                    .ExecuteAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                return string.Empty;
            }
        }

        #endregion

        #region Service
        /// <summary>
        /// The last and next service dates share ReadDate and WriteDate and differ only in their
        /// command ID, XM1001 versus XM1002.
        /// </summary>
        public async Task<DateTime?> GetLastServiceAsync(CancellationToken cancellationToken)
        {
            return await ReadDate("XM1001", cancellationToken);
        }

        public async Task<DateTime?> GetNextServiceAsync(CancellationToken cancellationToken)
        {
            return await ReadDate("XM1002", cancellationToken);
        }

        public virtual Task SetLastServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XM1001", date, cancellationToken);
        }

        public virtual Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XM1002", date, cancellationToken);
        }

        protected Task WriteDate(string commandId, DateTime date, CancellationToken cancellationToken)
        {
            // Sends day, month and year as separate integers in that order, the same field order
            // that ReadDate parses back.
            return new StatusCommand(SicsClient, commandId)
                .AddArgument(date.Day)
                .AddArgument(date.Month)
                .AddArgument(date.Year)
                .ExecuteAsync(cancellationToken);
        }

        protected async Task<DateTime?> ReadDate(string commandId, CancellationToken cancellationToken)
        {
            // XM0000 with a fixed numeric argument is sent before every date read.
            await new StatusCommand(SicsClient, "XM0000")
                .AddArgument(4713)
                .ExecuteAsync(cancellationToken, false);

         
            return await new SingleReadCommand<DateTime?>(
                SicsClient, 
                (IReadOnlyList<string> data) =>
                {
                    // The reply must have exactly four fields: field 0 is unused and fields 1 to 3
                    // are day, month and year. A wrong count throws ResponseParsingException,
                    // while non-numeric fields or an impossible date such as day 31 of month 2
                    // return null instead.
                    if (data.Count != 4) throw new ResponseParsingException();

                    try
                    {
                        return new DateTime(
                            Int32.Parse(data[3]),
                            Int32.Parse(data[2]),
                            Int32.Parse(data[1]));
                    }
                    catch
                    {
                        return null;
                    }
                }, commandId).ExecuteAsync(cancellationToken);
        }

        #endregion

        #region Interactions

        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<UserInteraction> GetExitServiceModeInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task ExecuteInteractionAsync(InteractionTrigger trigger, UserInteraction interaction, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region States

        public Task CloseAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<bool> EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            throw new NotImplementedException();
        }

        public Task<bool> LeaveServiceAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<ServiceState> GetServiceStateAsync(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region  Instrument Info

        public async Task<pHMeterInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken)
        {
            // The reader's result must contain at least two lists, the second with at least one
            // element; if that element is empty it is filled from the I2 instrument type.
            var listInfo = await _i14Reader.GetAllBalanceInfo(SicsClient, cancellationToken);

            if (string.IsNullOrEmpty(listInfo[1][0]))
            {
                listInfo[1][0] = await GetInstrumentType(cancellationToken);
            }

            return new pHMeterInstrumentInfo(listInfo);
        }

        #endregion

        public async Task UpdateContentAsync(CancellationToken cancellationToken)
        {
            // Each read awaits the previous one, so a failure before the next-service read stops
            // the refresh and leaves the later properties at their old values. The cluster-ID step
            // cannot stop the refresh because GetClusterIDAsync never throws.
            BalanceModel = await GetModelNameAsync(cancellationToken);
            SerialNumber = await GetSerialNumberAsync(cancellationToken);
            InstrumentInfo = await GetInstrumentInfoAsync(cancellationToken);
            ClusterID = await GetClusterIDAsync(cancellationToken);
            LastServiceDate = await GetLastServiceAsync(cancellationToken);
            try
            {
                // Only the next-service read may fail; its exception is logged at Info level and
                // NextServiceDate keeps its previous value.
                NextServiceDate = await GetNextServiceAsync(cancellationToken);
            }
            catch (Exception e)
            {
                logger.Info(e.Message);
            }
        }

        /// <summary>
        /// Connection errors from XP0400 are swallowed unless throwException is true, while other
        /// exceptions always propagate.
        /// </summary>
        public async Task RestartAsync(CancellationToken cancellationToken, bool throwException = false)
        {
            try
            {
                await new Xp0400Command(SicsClient)
                    .ExecuteAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                if (throwException)
                    throw;
            }
        }

        #endregion
    }
}
