/*
 * Carries the production date and family cluster, settable only within this assembly.
 */
using System;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BalanceProductionInfo : IBalanceProductionInfo
    {
        public DateTime ProductionDate { get; internal set; }

        public string FamiliyCluster { get; internal set; }
    }
}
