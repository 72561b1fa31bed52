/*
 * Exposes the list of readabilities that a caller can pick from.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;
using System.Resources;
using PRIRONOR.Calralio;


namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh {
    public interface ISelectableReadabilityList {
        IList<Readability> List { get; }
    }
}
