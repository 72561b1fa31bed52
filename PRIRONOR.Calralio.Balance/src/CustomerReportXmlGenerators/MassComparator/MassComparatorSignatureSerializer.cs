using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    public class MassComparatorSignatureSerializer : XMLSerializer
    {
        /// <summary>
        /// Every item handled by this serializer is written as a Signature element, whatever its
        /// type.
        /// </summary>
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            return "Signature";
        }

        /// <summary>
        /// Key and Label are always written; SignatureData only when the item implements
        /// ICustomerReportSignature. Values are XML-escaped.
        /// </summary>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // nothing like new line, it should be frist handled by createArgList...
            string argList = " Key=\"" + System.Security.SecurityElement.Escape(customerReportItem.getItemId()) + "\"";
            argList = argList + " Label=\"" + System.Security.SecurityElement.Escape(customerReportItem.getTitle()) + "\"";
            var signature = customerReportItem as ICustomerReportSignature;
            if (signature != null)
            {
                argList = argList + " SignatureData=\"" + System.Security.SecurityElement.Escape(signature.SignatureValue) + "\"";
            }
            return argList;
        }
    }
}
