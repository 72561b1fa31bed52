/*
 * Writes the report as an XML file: the prologue writes the XML declaration and a Report root
 * element, the report tree is serialized inside it, and the epilogue closes the root and then the
 * file.
 */
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;


namespace PRIRONOR.Calralio.CustomerReportGenerators
{
    public class XmlGenerator : LineGenerator
    {

        public XmlGenerator(string Filename, ICustomerReport inReport)
            : base(Filename, inReport, StdSerializerProvider.getXMLSerializer())
        {
            // Runs after the base constructor's own setup, so these flag values win.
            setupXmlGenerator();
        }

        protected XmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer)
        {
            setupXmlGenerator();
        }

        private void setupXmlGenerator()
        {
            // The report root gets the child-only serializer, so the Report element from the
            // prologue stands in for it and the areas become its direct children.
            m_ShowReportItem = false;
            m_ShowMetaData = true;
            m_ShowFirstPage = true;
            m_ShowFirstPageItem = true;
            m_ShowHeaderOfFirstPage = true;
            m_ShowFooterOfFirstPage = true;
            m_ShowContent = true;
            m_ShowContentItem = true;
            m_ShowHeaderOfContent = true;
            m_ShowFooterOfContent = true;
            m_ShowLastPage = true;
            m_ShowLastItem = true;
            m_ShowHeaderOfLastPage = true;
            m_ShowFooterOfLastPage = true;
        }

        protected override void assignSerializers()
        {
            assignDefaultSerializers();
        }


        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            m_StreamWriter.WriteLine(@"<Report name=""DemoReport"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xsi:noNamespaceSchemaLocation=""DemoReport.xsd"">");
        }

        protected override void insertReport()
        {
            // Two spaces match the XML tabulator, indenting the areas one level under the Report
            // root.
            MCustomerReport.serialize(@"  ", "", ref m_StreamWriter);
        }

        protected override void insertReportEpilogue()
        {
            // Must be written before Close, which ends the writer.
            m_StreamWriter.WriteLine(@"</Report>");
            m_StreamWriter.Flush();
            m_StreamWriter.Close();
        }
    }
}
