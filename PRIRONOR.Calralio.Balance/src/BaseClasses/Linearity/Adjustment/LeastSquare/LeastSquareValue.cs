/*
 * Plain data holder for ILeastSquareValue: an index plus string and decimal value lists, both
 * starting empty.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    internal class LeastSquareValue : ILeastSquareValue
    {
        public int Index { get; set; }

        public List<string> StringValues { get; set; } = new List<string>();

        public List<decimal> DecimalValues { get; set; } = new List<decimal>();
    }
}
