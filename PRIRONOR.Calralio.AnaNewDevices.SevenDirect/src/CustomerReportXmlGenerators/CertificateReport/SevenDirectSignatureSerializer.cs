/*
 * Turns report items into XML by overriding two XMLSerializer hooks: one sets the element name for
 * every item, and the other builds the item's attribute text.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    /// <summary>
    /// Writes every signature item as a Signature element with Key, Label and, when available,
    /// SignatureData. All values are XML-escaped.
    /// </summary>
    public class SevenDirectSignatureSerializer : XMLSerializer
    {
        /// <summary>
        /// The item is not inspected, so every item gets the same element name whatever its type.
        /// </summary>
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            var returnValue = "Signature";

            return returnValue;
        }

        /// <summary>
        /// inclAttributeType is ignored. The text starts with a space, and SecurityElement.Escape
        /// turns quotes, ampersands and angle brackets into entities.
        /// </summary>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem,
            bool inclAttributeType)
        {
            var returnValue = " Key=\"" + System.Security.SecurityElement.Escape(customerReportItem.getItemId()) + "\" Label=\"" +
                              System.Security.SecurityElement.Escape(customerReportItem.getTitle()) + "\"";

            // Items that do not implement ICustomerReportSignature get only Key and Label.
            if (customerReportItem is ICustomerReportSignature signature)
            {
                returnValue += " SignatureData=\"" + System.Security.SecurityElement.Escape(signature.SignatureValue) + "\"";
            }

            return returnValue;
        }
    }
}
