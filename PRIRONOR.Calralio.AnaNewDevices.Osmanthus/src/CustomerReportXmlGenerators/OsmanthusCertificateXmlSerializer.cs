/*
 * Registers the certificate serializers for the Section, Table, Signature and PictureTable item
 * kinds, on top of the null serializer from StdSerializerProvider that is passed to the base. The
 * generator's public constructor creates one instance of this class.
 */
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Serialization class for outputting a file for the OsmanthusCertificateXmlGenerator
    /// </summary>
    internal class OsmanthusCertificateXmlSerializer : SerializerDelegator
    {
        public OsmanthusCertificateXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
        {
            addSerializer("Section", new OsmanthusCertificateSectionSerializer());
            addSerializer("Table", new OsmanthusCertificateTableSerializer());
            addSerializer("Signature", new OsmanthusSignatureSerializer());
            addSerializer("PictureTable", new OsmanthusPictureTableSerializer());
        }
    }
}
