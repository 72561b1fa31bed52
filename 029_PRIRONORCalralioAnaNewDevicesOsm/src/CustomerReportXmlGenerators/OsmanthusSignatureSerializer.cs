using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    public class OsmanthusSignatureSerializer : XMLSerializer
    {
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        /// <summary>
        /// The inclAttributeType flag is ignored; every signature gets the same attribute list.
        /// </summary>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            string ret = " Key=\"" + customerReportItem.getItemId() + "\" Label=\"" + customerReportItem.getTitle() +
                         "\"";
            // SignatureData is only added for signature items, and its value is written without
            // escaping.
            if (customerReportItem is ICustomerReportSignature reportSignatureItem)
            {
                ret += " SignatureData=\"" + reportSignatureItem.SignatureValue +"\"";
            }

            return ret;
        }
    }
}
