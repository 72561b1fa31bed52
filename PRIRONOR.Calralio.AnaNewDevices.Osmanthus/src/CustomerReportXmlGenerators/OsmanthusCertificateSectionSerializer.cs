using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Serialization class for outputting a section for the OsmanthusCertificateXmlGenerator
    /// </summary>
    public class OsmanthusCertificateSectionSerializer : CertificateSectionSerializer
    {
        /// <summary>
        /// A few <Section> and <Table> can have special attributes, these attributes are gathered and return in a string
        /// </summary>
        /// <param name="customerReportItem">Current CustomerReportItem that contain all attributes to set</param>
        /// <param name="inclAttributeType">flag whether the attribute list should contain a type attribute which is needed for templates</param>
        /// <returns>A string with all the attribute values of the input class for a Section element</returns>
        protected override string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            string result = base.getAttributeListClassElement(customerReportItem, inclAttributeType);

            // The NotStandard attribute is written only when the item carries that metadata key,
            // added after the attributes from the base serializer.
            if (customerReportItem.getMetaData().ContainsKey(OsmanthusMetaDataKeyName.NotStandard))
            {
                // The value is inserted as it is, with no XML escaping, so it must not contain
                // quotes or markup characters.
                result += " " + OsmanthusMetaDataKeyName.NotStandard + "=\"" + customerReportItem.getMetaDataValue(OsmanthusMetaDataKeyName.NotStandard) + "\"";
            }

            return result;
        }
    }
}
