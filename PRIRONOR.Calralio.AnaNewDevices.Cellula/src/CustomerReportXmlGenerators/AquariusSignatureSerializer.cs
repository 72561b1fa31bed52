/*
 * Serializes signature items as a Signature element. Its attributes are the item id as Key, the
 * XML-escaped title as Label and, when the item implements the signature interface, its signature
 * value as SignatureData.
 */
using System.Security;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class AquariusSignatureSerializer : XMLSerializer
    {
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // Id is inserted without XML escaping; the title is escaped.
            var result = " Key=\"" + customerReportItem.getItemId() + "\" Label=\"" + SecurityElement.Escape(customerReportItem.getTitle()) + "\"";
            // Items that are not signatures still get Key and Label, but no SignatureData
            // attribute.
            var crsi = customerReportItem as ICustomerReportSignature;
            if (crsi != null)
            {
                result += " SignatureData=\"" + crsi.SignatureValue + "\"";
            }
            return result;
        }
    }
}
