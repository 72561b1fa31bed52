/*
 * Gives the two selectable weighing modes, building a new list on every read of List.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    public class SelectableWeighingModeList : ISelectableWeighingMode, IUniqueExtension
    {
        public IList<WeighingMode> List => new List<WeighingMode>
        {
            WeighingMode.Synerex,
            WeighingMode.USP
        };
    }
}
