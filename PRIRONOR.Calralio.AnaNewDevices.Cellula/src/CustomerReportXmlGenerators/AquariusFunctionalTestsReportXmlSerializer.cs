/*
 * Routes report items to serializers by type name. Section, Table and Signature items go to the
 * functional-test section, table and signature serializers, and the null serializer from the
 * standard provider is handed to the base as its default.
 */
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class AquariusFunctionalTestsReportXmlSerializer : SerializerDelegator
    {
        public AquariusFunctionalTestsReportXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
        {
            addSerializer("Section", new AquariusFunctionalTestsSectionSerializer());
            addSerializer("Table", new AquariusFunctionalTestsTableSerializer());
            addSerializer("Signature", new AquariusSignatureSerializer());
        }
    }
}
