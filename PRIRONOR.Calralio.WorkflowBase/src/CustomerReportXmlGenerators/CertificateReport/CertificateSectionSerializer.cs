using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator;
using Calralio = PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
    /// <summary>
    /// CertificateSectionSerializer.
    /// </summary>
    public abstract class CertificateSectionSerializer : SmartCheckSectionBaseSerializer
    {
        /// <summary>
        /// Get title and key as attribute list.
        /// </summary>
        /// <param name="customerReportItem">Customerreportitem.</param>
        /// <param name="inclAttributeType">inclAttributeType.</param>
        /// <returns>String.</returns>
        protected override string getAttributeListClassElement(
            ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // The title is escaped for XML; the id is concatenated as is.
            return " Label=\"" + System.Security.SecurityElement.Escape(customerReportItem.getTitle()) + "\"" +
                   " Key=\"" + customerReportItem.getItemId() + "\"";
        }
    }
}
