/*
 * Narfi maintenance info that keeps the base SICS-backed behaviour but overrides the service
 * provider address lookup.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi
{
    public class BalanceMaintenanceInfo : Sics.Balance.BalanceMaintenanceInfo
    {
        public BalanceMaintenanceInfo(ISicsClient sicsClient) : base(sicsClient)
        {

        }

        public override async Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken)
        {
            await Task.FromResult(0);
            // Yields eight null entries without any device query.
            return new string[8];
        }
    }
}
