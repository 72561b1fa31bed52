/*
 * Extends the certificate section serializer so that items carrying NotStandard metadata get an
 * extra attribute; DrabeBexReportXmlSerializer registers it for Section items.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    public class DrabeBexReportSectionSerializer : CertificateSectionSerializer
    {
        public DrabeBexReportSectionSerializer()
        {
        }

        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            var returnString = base.getAttributeListClassElement(customerReportItem, inclAttributeType);

            if (customerReportItem.getMetaData().ContainsKey("NotStandard"))
            {
                // Example: metadata NotStandard set to yes appends NotStandard="yes" after the
                // base attributes; items without the key keep the base output unchanged.
                returnString = returnString + " NotStandard=" + "\"" + customerReportItem.getMetaDataValue("NotStandard") + "\"";
            }

            return returnString;
        }
    }
}
