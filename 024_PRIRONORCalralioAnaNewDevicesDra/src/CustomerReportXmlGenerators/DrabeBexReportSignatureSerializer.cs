using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    public class DrabeBexReportSignatureSerializer : XMLSerializer
    {
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // Key and Label are emitted raw, so quotes or ampersands in them would break the XML.
            var returnString = " Key=" + "\"" + customerReportItem.getItemId() + "\"" + " Label=" + "\"" + customerReportItem.getTitle() + "\"";

            ICustomerReportSignature signature = customerReportItem as ICustomerReportSignature;
            if (signature != null)
            {
                returnString = returnString + " SignatureData=" + "\"" + signature.SignatureValue + "\"";
            }

            return returnString;
        }
    }
}
