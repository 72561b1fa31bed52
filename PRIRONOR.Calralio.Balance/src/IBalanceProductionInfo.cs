using System;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Balance production information
    /// </summary>
    public interface IBalanceProductionInfo
    {
        /// <summary>
        /// Gets the production date of the balance
        /// </summary>
        DateTime ProductionDate { get; }

        /// <summary>
        /// Gets the balance family cluster
        /// </summary>
        string FamiliyCluster { get; }
    }
}
