using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    /// <summary>
    /// Class to determine which serializer to use for each CustomerReportItem
    /// </summary>
    public class AquariusFunctionalTestsReportXmlSerializer : SerializerDelegator
    {
        /// <summary>
        /// Creates a new instance of the AquariusFunctionalTestsReportXmlSerializer
        /// </summary>
        public AquariusFunctionalTestsReportXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
        {
            // Items whose type is not registered here fall back to the null serializer that is
            // passed to the base constructor.
            addSerializer("Section", new AquariusFunctionalTestsSectionSerializer());
            addSerializer("Table", new AquariusFunctionalTestsTableSerializer());
            addSerializer("Signature", new AquariusSignatureSerializer());
        }
    }
}
