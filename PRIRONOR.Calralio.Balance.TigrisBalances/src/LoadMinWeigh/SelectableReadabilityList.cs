/*
 * Gives the six readability values that can be chosen, in a fixed order, as a new list on every
 * read, so changes a caller makes to it are not shared.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    public class SelectableReadabilityList : ISelectableReadabilityList, IUniqueExtension
    {
        public IList<Readability> List => new List<Readability>
        {
            Readability._0d15g,
            Readability._1mg,
            Readability._0d1mg,
            Readability._10mg,
            Readability._100mg,
            Readability._1g
        };
    }
}
