/*
 * XML generator for SmartCheck output. The public constructor plugs in SmartCheckXMLSerializer,
 * while the protected one lets a subclass pass its own serializer, and both apply the same
 * visibility settings. Those settings switch off the report item, metadata, first page, last page
 * and every header, footer and area item, leaving only the main content flag on. The prologue
 * writes the XML declaration and opens the SmartCheck root element. The epilogue closes that
 * element, then flushes and closes the stream, so nothing can be written after it.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    public class SmartCheckXmlGenerator : XmlGenerator
    {
        public SmartCheckXmlGenerator(string Filename, ICustomerReport inReport) 
            : base(Filename, inReport, new SmartCheckXMLSerializer())
        {
            setupSmartCheckXmlGenerator();
        }

        protected SmartCheckXmlGenerator(string Filename, ICustomerReport inReport,
                                        IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer)
        {
            setupSmartCheckXmlGenerator();
        }

        private void setupSmartCheckXmlGenerator()
        {
            // This runs after the base constructor, so these assignments replace any values the
            // base constructor gave the flags.
            m_ShowReportItem = false;
            m_ShowMetaData = false;

            m_ShowFirstPage = false;
            m_ShowFirstPageItem = false;
            m_ShowHeaderOfFirstPage = false;
            m_ShowFooterOfFirstPage = false;

            m_ShowContent = true;
            m_ShowContentItem = false;
            m_ShowHeaderOfContent = false;
            m_ShowFooterOfContent = false;

            m_ShowLastPage = false;
            m_ShowLastItem = false;
            m_ShowHeaderOfLastPage = false;
            m_ShowFooterOfLastPage = false;
        }

        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<SmartCheck xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:noNamespaceSchemaLocation=\"INPUT_SmartCheckReport.xsd\">");
        }

        protected override void insertReportEpilogue()
        {
            m_StreamWriter.WriteLine("</SmartCheck>");
            m_StreamWriter.Flush();
            m_StreamWriter.Close();
        }
    }
}
