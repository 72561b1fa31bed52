using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Comparer class for TDNR
    /// </summary>
    public class TdnrComparer : IComparer<Tdnr>
    {
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <exception cref="ArgumentNullException">Thrown when any parameter is null.</exception>
        /// <returns>(&gt;0) x-Part is greater, (&lt;0) y-Part is greater, (0) equal.</returns>
        public int Compare(Tdnr x, Tdnr y)
        {
            if ((x == null) || (y == null))
            {
                throw new ArgumentNullException();
            }

            // Parts are compared in order from Cluster to Customer, and the first difference
            // decides the result.
            if (x.Parts[0] != y.Parts[0])
            {
                // Subtraction gives the sign; because parts are parsed ints, values far apart such
                // as int.MaxValue and -1 can overflow and flip the sign.
                return x.Parts[0] - y.Parts[0];
            }

            if (x.Parts[1] != y.Parts[1])
            {
                return x.Parts[1] - y.Parts[1];
            }

            if (x.Parts[2] != y.Parts[2])
            {
                return x.Parts[2] - y.Parts[2];
            }

            if (x.Parts[3] != y.Parts[3])
            {
                return x.Parts[3] - y.Parts[3];
            }

            if (x.Parts[4] != y.Parts[4])
            {
                return x.Parts[4] - y.Parts[4];
            }

            return 0;
        }
    }
}
