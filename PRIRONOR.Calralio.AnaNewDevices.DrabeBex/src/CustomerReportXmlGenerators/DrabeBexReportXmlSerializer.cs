/*
 * Routes serialization by item kind: Section, Table and Signature go to DrabeBex serializers,
 * registered in the constructor on a base built with the standard null serializer.
 */
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    public class DrabeBexReportXmlSerializer : SerializerDelegator
    {
        public DrabeBexReportXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
        {
            addSerializer("Section", new DrabeBexReportSectionSerializer());
            addSerializer("Table", new DrabeBexReportTableSerializer());
            addSerializer("Signature", new DrabeBexReportSignatureSerializer());
        }
    }
}
