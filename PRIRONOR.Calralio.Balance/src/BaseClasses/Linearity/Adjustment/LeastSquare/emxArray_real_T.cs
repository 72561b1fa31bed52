using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    /// <summary>
    /// Structure to read the least square register from weighing indication unit
    /// </summary>
    public struct emxArray_real_T
    {
        /// <summary>
        /// Data
        /// </summary>
        public IntPtr data;

        /// <summary>
        /// Size
        /// </summary>
        public IntPtr size;

        /// <summary>
        /// Allocated size
        /// </summary>
        public int allocatedSize;

        /// <summary>
        /// Dimensions
        /// </summary>
        public int numDimensions;

        /// <summary>
        /// Free data
        /// </summary>
        public bool canFreeData;
    }
}
