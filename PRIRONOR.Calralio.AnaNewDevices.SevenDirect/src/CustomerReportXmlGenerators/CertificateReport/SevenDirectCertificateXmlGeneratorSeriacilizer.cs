/*
 * Supplies the two XML generators for SevenDirect reports and the serializer they share. Both
 * generators write the same XML declaration and differ only in the Report root element. The
 * maintenance generator names the pHLabPM schema and report type, and the certificate generator
 * names the pHLabCalCert ones. The public constructors wire in
 * SevenDirectCertificateXmlSerializer, while the protected ones let subclasses pass a different
 * serializer.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    public class SevenDirectMaintenanceReportXmlGenerator: CertificateBaseXmlGenerator
    {
        public SevenDirectMaintenanceReportXmlGenerator(string filename, ICustomerReport inReport)
            : base(filename, inReport, new SevenDirectCertificateXmlSerializer()){}

        protected SevenDirectMaintenanceReportXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer){ }

        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<Report xsi:noNamespaceSchemaLocation=\"INPUT_pHLabPM.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"pHLabPM\">");
        }
    }

    public class SevenDirectCertificateXmlGenerator : CertificateBaseXmlGenerator
    {
        public SevenDirectCertificateXmlGenerator(string filename, ICustomerReport inReport)
            : base(filename, inReport, new SevenDirectCertificateXmlSerializer()){}

        protected SevenDirectCertificateXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer){ }

        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<Report xsi:noNamespaceSchemaLocation=\"INPUT_pHLabCalCert.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"pHLabCalCert\">");
        }
    }

    /// <summary>
    /// Registers the SevenDirect section, table and signature serializers under the keys Section,
    /// Table and Signature, and passes the null serializer from StdSerializerProvider to the base
    /// delegator.
    /// </summary>
    public class SevenDirectCertificateXmlSerializer : SerializerDelegator
    {
        public SevenDirectCertificateXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
        {
            addSerializer("Section", new SevenDirectCertificateSectionSerializer());
            addSerializer("Table", new SevenDirectCertificateTableSerializer());
            addSerializer("Signature", new SevenDirectSignatureSerializer());
        }
    }
}
