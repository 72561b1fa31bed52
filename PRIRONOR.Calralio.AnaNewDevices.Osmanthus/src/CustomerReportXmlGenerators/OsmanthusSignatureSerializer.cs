/*
 * Serializes signature report items as Signature elements. Its attribute list carries the item id
 * as Key and the title as Label, plus SignatureData when the item is a signature item.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    public class OsmanthusSignatureSerializer : XMLSerializer
    {
        /// <summary>
        /// The element name is fixed and does not depend on the item passed in.
        /// </summary>
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // Escaping keeps markup characters from ending the attribute early. For example, a
            // title of A & B is written as Label="A &amp; B".
            string ret = " Key=\"" + System.Security.SecurityElement.Escape(customerReportItem.getItemId()) + "\" Label=\"" + System.Security.SecurityElement.Escape(customerReportItem.getTitle()) +
                         "\"";
            // SignatureData is only added for signature items; all values are XML-escaped.
            if (customerReportItem is ICustomerReportSignature reportSignatureItem)
            {
                ret += " SignatureData=\"" + System.Security.SecurityElement.Escape(reportSignatureItem.SignatureValue) +"\"";
            }

            return ret;
        }
    }
}
