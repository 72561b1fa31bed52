using System;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// A unit (of the balance or of the DSM specification) that the weighing types cannot
    /// represent.
    /// </summary>
    public class UnsupportedUnitException : Exception
    {
        public UnsupportedUnitException(string unit)
            : base("Unsupported unit: " + unit)
        {
        }
    }
}
