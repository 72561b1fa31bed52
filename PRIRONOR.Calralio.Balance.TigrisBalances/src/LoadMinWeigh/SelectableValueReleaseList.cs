/*
 * Gives the five value-release choices in a fixed order, building a new list on every read of
 * List.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    public class SelectableValueReleaseList : ISelectableValueReleaseList, IUniqueExtension
    {
        public IList<ValueRelease> List => new List<ValueRelease>
        {
            ValueRelease._1,
            ValueRelease._2,
            ValueRelease._3,
            ValueRelease._4,
            ValueRelease._5
        };
    }
}
