/*
 * Orders type data sets by their TDNR alone, delegating to TdnrComparer; no other field affects
 * the order, and a null argument throws.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    public class TypeDataSetComparer : IComparer<TypeDataSet>
    {
        private readonly TdnrComparer _tdnrComparer = new TdnrComparer();

        public int Compare(TypeDataSet x, TypeDataSet y)
        {
            if (x == null || y == null)
            {
                throw new ArgumentNullException();
            }

            return _tdnrComparer.Compare(x.Tdnr, y.Tdnr);
        }
    }
}
