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
        /// ICustomerReportSignature. Values are inserted without escaping.
        /// </summary>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            // nothing like new line, it should be frist handled by createArgList...
            string argList = " Key=\"" + customerReportItem.getItemId() + "\"";
            argList = argList + " Label=\"" + customerReportItem.getTitle() + "\"";
            var signature = customerReportItem as ICustomerReportSignature;
            if (signature != null)
            {
                argList = argList + " SignatureData=\"" + signature.SignatureValue + "\"";
            }
            return argList;
        }
    }
}
