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
            // Title and id are concatenated without escaping, so a quote or angle bracket in
            // either would break the attribute.
            return " Label=\"" + customerReportItem.getTitle() + "\"" +
                   " Key=\"" + customerReportItem.getItemId() + "\"";
        }
    }
}
