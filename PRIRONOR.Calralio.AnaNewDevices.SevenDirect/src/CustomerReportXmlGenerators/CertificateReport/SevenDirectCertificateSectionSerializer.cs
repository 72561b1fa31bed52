/*
 * Extends the certificate section serializer so that a section whose metadata holds a NotStandard
 * key also carries it as an XML attribute. The base attribute string is built first; metadata
 * NotStandard = yes, for example, appends NotStandard="yes" to it.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    public class SevenDirectCertificateSectionSerializer : CertificateSectionSerializer
    {
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            var returnValue = base.getAttributeListClassElement(customerReportItem, inclAttributeType);

            if (customerReportItem.getMetaData().ContainsKey("NotStandard"))
            {
                returnValue += " NotStandard=\"" + customerReportItem.getMetaDataValue("NotStandard") + "\"";
            }

            return returnValue;
        }
    }
}
