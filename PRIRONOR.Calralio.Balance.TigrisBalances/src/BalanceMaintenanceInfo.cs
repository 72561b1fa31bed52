using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        public BalanceMaintenanceInfo(Sics.ISicsClient sicsClient)
            : base(sicsClient)
        { }

        /// <summary>
        /// No service provider address is reported, so callers always get its eight lines empty
        /// to fill in.
        /// </summary>
        public override Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            return Task.FromResult(new[] { "", "", "", "", "", "", "", "" });
        }
    }
}
