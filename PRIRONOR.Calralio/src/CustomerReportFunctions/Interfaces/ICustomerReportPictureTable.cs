using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.CustomerReportFunctions.Interfaces
{
    /// <summary>
    /// Report item which holds pictures.
    /// </summary>
    public interface ICustomerReportPictureTable : ICustomerReportItem
    {
        /// <summary>
        /// Pictures held by this table.
        /// </summary>
        List<PictureData> PictureData { get; }
    }
}
