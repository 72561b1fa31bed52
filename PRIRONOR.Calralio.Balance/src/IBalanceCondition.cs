using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents a balance condition (mode, inclination and temperature)
    /// </summary>
    public interface IBalanceCondition
    {
        /// <summary>
        /// Gets the balance mode
        /// </summary>
        BalanceMode BalanceMode { get; }

        /// <summary>
        /// Gets the inclination state
        /// </summary>
        InclinationState InclinationState { get; }

        /// <summary>
        /// Gets the temperatures
        /// </summary>
        IEnumerable<decimal> Temperatures { get; }

        /// <summary>
        /// Gets the weighing Settings
        /// </summary>
        WeighingSetting WeighingSetting { get; }
    }
}
