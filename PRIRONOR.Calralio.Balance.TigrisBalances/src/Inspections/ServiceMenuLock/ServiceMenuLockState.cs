/*
 * Service menu lock states: initialized, ready, switching mode, awaiting an approved switch,
 * downloading, or error.
 */
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio;
using System.Resources;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Inspections.ServiceMenuLock {
    public enum ServiceMenuLockState {
        Initialized,
        Ready,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        Downloading,
        Error
    }
}
