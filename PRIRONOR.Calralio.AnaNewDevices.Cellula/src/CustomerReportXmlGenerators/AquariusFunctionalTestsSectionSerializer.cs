/*
 * Extends the certificate section's attribute list with one optional attribute. When an item's
 * metadata holds a NotStandard key, its value is appended after the base attributes, so metadata
 * NotStandard=yes adds NotStandard="yes".
 */
using System;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class AquariusFunctionalTestsSectionSerializer : CertificateSectionSerializer
    {
        protected override String getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            var result = base.getAttributeListClassElement(customerReportItem, inclAttributeType);

            // Without the key no attribute is added, so such items serialize exactly as the base
            // does.
            if (customerReportItem.getMetaData().ContainsKey("NotStandard"))
            {
                result += " NotStandard=\"" + customerReportItem.getMetaDataValue("NotStandard") + "\"";
            }

            return result;
        }
    }
}
