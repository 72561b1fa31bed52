/*
 * Report item that serves as a report's metadata area; it adds nothing to its base beyond passing
 * a fixed id string.
 */
using System;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.CustomerReportFunctions
{
    [Serializable]
    public class CustomerReportMetaData : CustomerReportItem
    {
        public const String ReportMetaDataId = "ReportMetaData";

        public CustomerReportMetaData()
            :base("ReportMetaData")
        {
            
        }
    }
}
