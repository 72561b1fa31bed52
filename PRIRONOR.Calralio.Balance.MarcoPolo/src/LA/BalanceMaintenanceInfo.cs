/*
 * Maintenance info whose next battery change date is always unknown: GetNextBatteryChangeDate
 * returns an already completed task holding null, without asking the balance.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA {
    public class BalanceMaintenanceInfo : MarcoPolo.BalanceMaintenanceInfo {

        public BalanceMaintenanceInfo(ISicsClient sicsClient, IBalance balance) : base(sicsClient, balance) {
        }

        public override Task<System.DateTime?> GetNextBatteryChangeDate(System.Threading.CancellationToken cancellationToken) => Task.FromResult<System.DateTime?>(null);

    }

}
