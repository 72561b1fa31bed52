/*
 * Reads and writes the balance's maintenance records through SICS commands. Service and
 * battery-change dates go through the inherited ReadDate and WriteDate helpers with XP0307 and
 * XP0346. The serial number is read and written directly with XP0304.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    /// <summary>
    /// This class is used to get and set info about balance maintenance like balance serial number, last service date, etc...
    /// </summary>
    public class BalanceMaintenanceInfo
        : TigrisBalances.BalanceMaintenanceInfo
    {

        #region Fields

        /// <summary>
        /// The same client passed to the base constructor; only the serial-number commands use it.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        #endregion

        #region Constructors

        public BalanceMaintenanceInfo(ISicsClient sicsClient) : base(sicsClient)
        {
            _sicsClient = sicsClient;
        }

        #endregion

        #region IBalanceMaintenanceInfo Implementation

        public override Task<DateTime?> GetLastServiceDate(CancellationToken cancellationToken)
        {
            return ReadDate("XP0307", cancellationToken);
        }

        public override Task SetLastServiceDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XP0307", date, cancellationToken);
        }

        /// <summary>
        /// Not an override; it reads the XP0304 reply as a single string.
        /// </summary>
        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(_sicsClient, "XP0304")
                .ExecuteAsync(cancellationToken, true, false);
        }

        /// <summary>
        /// Writes the serial number as the only argument of XP0304.
        /// </summary>
        public Task SetSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
        {
            return new StatusCommand(_sicsClient, "XP0304")
                .AddArgument(serialNumber) //serial number can have letters and numbers
                .ExecuteAsync(cancellationToken, true, false);
        }

        public override Task<DateTime?> GetNextBatteryChangeDate(CancellationToken cancellationToken)
        {
            // Uses the same ReadDate and WriteDate pair as the service date, but with XP0346.
            return ReadDate("XP0346", cancellationToken);
        }

        public override Task SetNextBatteryChangeDate(DateTime date, CancellationToken cancellationToken)
        {
            return WriteDate("XP0346", date, cancellationToken);
        }

        #endregion
    }
}
