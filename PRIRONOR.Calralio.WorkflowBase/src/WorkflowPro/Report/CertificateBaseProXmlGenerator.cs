using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    /// <summary>
    /// Generates an XML report for a certificate workflow base process, providing configurable XML structure including prologue, root nodes, and epilogue.
    /// </summary>
    /// <remarks>
    /// This class extends <see cref="CertificateBaseXmlGenerator"/> to support customization of XML headers and footers and allows for custom serializer management via a nested <see cref="CertificateBaseProSerializerDelegator"/>.
    /// Use the <see cref="XMLPrologue"/>, <see cref="XMLRootNoteStart"/>, <see cref="XMLRootNoteEnd"/>, and <see cref="XMLEpilogue"/> properties to define the structural elements of the generated XML output.
    /// </remarks>
    public class CertificateBaseProXmlGenerator : CertificateBaseXmlGenerator
    {
        /// <summary>
        /// Set any of these four fields to null to leave that line out; the epilogue is left out by
        /// default.
        /// </summary>
        public string XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

        public string XMLRootNoteStart = "<Report>";

        public string XMLRootNoteEnd = "</Report>";

        public string XMLEpilogue = null;
        private CertificateBaseProSerializerDelegator SerializerDelegator;

        public CertificateBaseProXmlGenerator(string filename, ICustomerReport inReport) : base(filename, inReport, new CertificateBaseProSerializerDelegator())
        {
            // Null only if the base class swaps out m_DefaultSerializer; AddSerializer then does
            // nothing.
            SerializerDelegator = m_DefaultSerializer as CertificateBaseProSerializerDelegator;
        }

        public void AssignDefaultSerializers()
        {
            assignDefaultSerializers();
        }

        protected override void insertReportPrologue()
        {
            if (null != XMLPrologue)
            {
                m_StreamWriter.WriteLine(XMLPrologue);
            }

            if (null != XMLRootNoteStart)
            {
                m_StreamWriter.WriteLine(XMLRootNoteStart);
            }
        }

        protected override void insertReportEpilogue()
        {
            if (null != XMLRootNoteEnd)
            {
                m_StreamWriter.WriteLine(XMLRootNoteEnd);
            }

            if (null != XMLEpilogue)
            {
                m_StreamWriter.WriteLine(XMLEpilogue);
            }

            m_StreamWriter.Flush();
            // The writer is closed here, so the epilogue must be the last thing written.
            m_StreamWriter.Close();
        }

        /// <summary>
        /// Registers a serialization strategy for a specific key in the certificate report base process.
        /// This allows customization of how report-related data is serialized during the report generation.
        /// </summary>
        /// <param name="key">The identifying key for the serializer being registered. This key determines when the serializer will be applied.</param>
        /// <param name="serializer">The serializer instance that implements the logic for converting report items into their serialized format.</param>
        public void AddSerializer(string key, IReportItemSerializer serializer)
        {
            if (null != SerializerDelegator)
            {
                SerializerDelegator.AddSerializer(key, serializer);
            }
        }

        /// <summary>
        /// Provides serializer delegation functionality for the <see cref="CertificateBaseProXmlGenerator"/> class,
        /// allowing customization of how specific report items are serialized during XML report generation.
        /// </summary>
        public class CertificateBaseProSerializerDelegator : SerializerDelegator
        {
            /// <summary>
            /// Keys with no registered serializer fall back to the null serializer from
            /// StdSerializerProvider.
            /// </summary>
            public CertificateBaseProSerializerDelegator() : base(StdSerializerProvider.getNullSerializer())
            {
            }

            public void AddSerializer(string key, IReportItemSerializer serializer)
            {
                this.addSerializer(key, serializer);
            }
        }
    }
}
