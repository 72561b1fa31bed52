/*
 * Defines the XML generator for titration maintenance reports, built on the certificate base
 * generator. The public constructor fixes the item serializer to the functional-tests serializer.
 * Subclasses can pass their own serializer through the protected constructor. Its only change is
 * the prologue, which names a maintenance-specific schema and report type on the root element.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    public class AquariusMaintenanceReportXmlGenerator : CertificateBaseXmlGenerator
    {
        /// <summary>
        /// Callers cannot choose the serializer here, so every item is written by
        /// AquariusFunctionalTestsReportXmlSerializer.
        /// </summary>
        public AquariusMaintenanceReportXmlGenerator(string filename, ICustomerReport inReport)
            : base(filename, inReport, new AquariusFunctionalTestsReportXmlSerializer())
        {
        }

        protected AquariusMaintenanceReportXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer)
        {
        }

        /// <summary>
        /// Writes the XML declaration and then the opening Report tag, which this method leaves
        /// unclosed.
        /// </summary>
        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine(
                "<Report xsi:noNamespaceSchemaLocation=\"INPUT_TitrationMaintenance.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"TitrationMaintenance\">");
        }
    }
}
