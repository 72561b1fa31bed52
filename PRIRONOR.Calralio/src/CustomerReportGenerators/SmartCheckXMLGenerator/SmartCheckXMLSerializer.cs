/*
 * Routes report items to SmartCheck serializers by key: Section, GroupedColumnTable and Table each
 * get their own serializer, with the null serializer from StdSerializerProvider passed to the base
 * constructor.
 */
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    public class SmartCheckXMLSerializer : SerializerDelegator
    {
        public SmartCheckXMLSerializer()
            : base(StdSerializerProvider.getNullSerializer())
        {
            addSerializer("Section", new SmartCheckSectionSerializer());
            addSerializer("GroupedColumnTable", new SmartCheckAsFoundAsLeftTableSerializer());
            addSerializer("Table", new SmartCheckTableSerializer());
        }
    }
}
