/*
 * Adds one attribute to the certificate section serializer's attribute list for mass comparator
 * sections: after the base attributes, a NotStandard attribute carries the item's metadata value
 * whenever that metadata key exists.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    public class MassComparatorSectionSerializer : CertificateSectionSerializer
    {
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            string argList = base.getAttributeListClassElement(customerReportItem, inclAttributeType);

            // Sections without the NotStandard key keep exactly the base attribute list.
            if (customerReportItem.getMetaData().ContainsKey("NotStandard"))
            {
                argList = argList + " NotStandard=\"" + customerReportItem.getMetaDataValue("NotStandard") + "\"";
            }
            return argList;
        }
    }
}
