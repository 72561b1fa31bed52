/*
 * Immutable snapshot of the balance's state: mode, inclination, temperature readings and weighing
 * settings, all fixed by the constructor.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class BalanceCondition : IBalanceCondition
    {
        public BalanceCondition(BalanceMode balanceMode, InclinationState inclinationState, IEnumerable<decimal> temperatures,
            WeighingSetting weighingSetting)
        {
            BalanceMode = balanceMode;
            InclinationState = inclinationState;
            // The sequence is stored as passed, without null checks or copying into a list, so a
            // lazy sequence is re-evaluated each time it is enumerated.
            Temperatures = temperatures;
            WeighingSetting = weighingSetting;
        }

        public BalanceMode BalanceMode { get; }

        public InclinationState InclinationState { get; }

        public IEnumerable<decimal> Temperatures { get; }

        public WeighingSetting WeighingSetting { get; }
    }
}
