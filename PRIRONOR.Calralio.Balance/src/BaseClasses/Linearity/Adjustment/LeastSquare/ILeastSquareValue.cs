using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    /// <summary>
    /// Least Square value data
    /// </summary>
    public interface ILeastSquareValue
    {
        /// <summary>
        /// Index
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// List of string values ( to  display in Result screen )
        /// </summary>
        List<string> StringValues { get; set; }

        /// <summary>
        /// List of decimal values (to send to DSM )
        /// </summary>
        List<decimal> DecimalValues { get; set; }
    }

}
