/*
 * Writes report items as XML elements named Signature, with Key and Label attributes taken from
 * the item's id and title and, for signature items, a SignatureData attribute holding the
 * signature value.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    public class DrabeBexReportSignatureSerializer : XMLSerializer
    {
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            // The name is fixed, so every item handed to this serializer becomes a Signature
            // element, whatever its type.
            return "Signature";
        }

        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // Key and Label are escaped, so quotes or ampersands in them reach the XML as entities.
            var returnString = " Key=" + "\"" + System.Security.SecurityElement.Escape(customerReportItem.getItemId()) + "\"" + " Label=" + "\"" + System.Security.SecurityElement.Escape(customerReportItem.getTitle()) + "\"";

            // Items that do not implement ICustomerReportSignature get only Key and Label, with no
            // SignatureData attribute.
            ICustomerReportSignature signature = customerReportItem as ICustomerReportSignature;
            if (signature != null)
            {
                returnString = returnString + " SignatureData=" + "\"" + System.Security.SecurityElement.Escape(signature.SignatureValue) + "\"";
            }

            return returnString;
        }
    }
}
