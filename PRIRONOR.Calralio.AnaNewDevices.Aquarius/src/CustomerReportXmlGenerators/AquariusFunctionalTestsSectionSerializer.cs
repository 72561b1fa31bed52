using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    /// <summary>
    /// Class for to serializer a CustomerReportItem into xml text
    /// </summary>
    public class AquariusFunctionalTestsSectionSerializer : CertificateSectionSerializer
    {
        /// <summary>
        /// Gets the attribute list for certain objects
        /// </summary>
        /// <param name="customerReportItem">item to serialize</param>
        /// <param name="inclAttributeType">set to true to include attribute type in attribute list</param>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            string aSectionElement = base.getAttributeListClassElement(customerReportItem, inclAttributeType);
            // The NotStandard attribute is only added when the item carries that metadata key. Its
            // value is inserted without XML escaping, so it must not contain quotes or ampersands.
            if (customerReportItem.getMetaData().ContainsKey("NotStandard"))
            {
                aSectionElement += " " + "NotStandard" + "=\"" + customerReportItem.getMetaDataValue("NotStandard") + "\"";
            }
            return aSectionElement;
        }
    }
}
