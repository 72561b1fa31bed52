/*
 * Configures the base XmlGenerator for certificates and writes the outer XML wrapper. The
 * constructor sets the base class's show flags so that only the first page and the content are
 * output, with no metadata, headers, footers or last page. The prologue writes the XML declaration
 * and a Report root element with a schema location. The epilogue closes that element and then the
 * stream.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using Calralio = PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
    /// <summary>
    /// Mass Comparator certificate XML Generator.
    /// </summary>
    public abstract class CertificateBaseXmlGenerator : XmlGenerator
    {
        /// <summary>
        /// Initialisation of the Mass Comparator certificate.
        /// </summary>
        /// <param name="Filename">Filename.</param>
        /// <param name="inReport">inReport.</param>
        /// <param name="inSerializer">inSerializer.</param>
        protected CertificateBaseXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer)
        {
            // Runs after the base constructor, so these flag values replace whatever the base
            // class set.
            SetupMassComparatorXmlGenerator();
        }

        private void SetupMassComparatorXmlGenerator()
        {
            m_ShowMetaData = false;
            m_ShowFirstPage = true;
            m_ShowFirstPageItem = false;
            m_ShowHeaderOfFirstPage = false;
            m_ShowFooterOfFirstPage = false;

            m_ShowContent = true;
            m_ShowContentItem = false;
            m_ShowHeaderOfContent = false;
            m_ShowFooterOfContent = false;

            m_ShowLastPage = false;
            m_ShowHeaderOfLastPage = false;
            m_ShowFooterOfLastPage = false;
        }

        /// <summary>
        /// Insert report prologue.
        /// </summary>
        protected override void insertReportPrologue()
        {
            // The declaration states UTF-8, and the root element opened here is closed in
            // insertReportEpilogue.
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine(
                "<Report ReportType=\"MC Cert\" " +
                "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
                "xsi:noNamespaceSchemaLocation=\"INPUT_MassComparatorCertificate.xsd\">");
       }

        /// <summary>
        /// Insert report Epilogue.
        /// </summary>
        protected override void insertReportEpilogue()
        {
           // The writer is closed after the closing tag, so nothing can be written after the
           // epilogue.
           m_StreamWriter.WriteLine("</Report>");
           m_StreamWriter.Flush();
           m_StreamWriter.Close();
        }
   }
}
