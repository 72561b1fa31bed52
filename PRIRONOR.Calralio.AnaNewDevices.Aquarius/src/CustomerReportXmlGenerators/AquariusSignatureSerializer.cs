/*
 * Writes each report item as a Signature element whose attributes hold the item's id and title.
 * When the item also implements ICustomerReportSignature, it adds the signature value as a third
 * attribute.
 */
using System;
using System.Security;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    public class AquariusSignatureSerializer : XMLSerializer
    {
        /// <summary>
        /// The item is not inspected, so every item handled by this serializer gets the same
        /// element name.
        /// </summary>
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        /// <summary>
        /// Attribute values are escaped before concatenation, so quotes or ampersands in the id,
        /// title or signature value reach the XML as entities.
        /// </summary>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem,
            bool inclAttributeType)
        {
            // For example, an id of a&b becomes Key="a&amp;b".
            var result = " Key=\"" + EscapeAttribute(customerReportItem.getItemId()) + "\"" +
                         " Label=\"" + EscapeAttribute(customerReportItem.getTitle())+ "\"";
            // Items that are not signatures get only Key and Label, with no SignatureData
            // attribute.
            var customerReportSignature = customerReportItem as ICustomerReportSignature;
            if (customerReportSignature != null)
            {
                result = result + " SignatureData=\"" + EscapeAttribute(customerReportSignature.SignatureValue) + "\"";
            }

            return result;
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string, so a missing value gives an
        /// empty attribute rather than an exception.
        /// </summary>
        private static string EscapeAttribute(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value));
        }
    }
}
