/*
 * Builds the mass comparator certificate on top of the certificate base report. Sections are
 * ordered by the MassComparatorTest enum, and for each test the last as-found run comes before the
 * last as-left run. Signature and device information are held in fields that the two Update
 * methods set and the base report reads through overrides. The nested generator writes a
 * MassComparator report root, and the nested serializer sends the named elements to mass
 * comparator serializers.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    /// <summary>
    /// The mass comparator certificate: the results of the mass comparator tests in the order of
    /// MassComparatorTest, as found and as left, with signature and device information.
    /// </summary>
    public class MassComparatorReport : CertificateBaseReport
    {
        /// <summary>
        /// Holds whatever was last passed to UpdateSignatureFile; SignatureFile returns it.
        /// </summary>
        private string _signatureFile = string.Empty;
        /// <summary>
        /// Null until UpdateDeviceInformation is called.
        /// </summary>
        private Device _deviceInformation;

        public MassComparatorReport(ICustomerReport customerReport) : base(customerReport)
        {
        }

        protected override Type TestTypeEnum => typeof(MassComparatorTest);

        protected override string FrontPageTitle => Text.McCertificateTitle;

        protected override string ProcedureText => Text.ParameterSettingsReport_ProcedureText;

        protected override bool AddSignature => true;

        protected override bool AddDeviceInformationSection => true;

        protected override string SignatureFile => _signatureFile;

        protected override Device DeviceInformation => _deviceInformation;

        public void UpdateSignatureFile(string signatureFile)
        {
            _signatureFile = signatureFile;
        }

        public void UpdateDeviceInformation(Device deviceInformation)
        {
            _deviceInformation = deviceInformation;
        }

        /// <summary>
        /// One section per test that has results: the last as-found and the last as-left run.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            var sections = new List<Section>();
            // Enum.GetValues returns the values in numeric order, which sets the order of the
            // sections.
            foreach (MassComparatorTest test in Enum.GetValues(typeof(MassComparatorTest)))
            {
                int index;
                // The keys are objects, so the boxed enum value only matches keys of the same enum
                // type and value. For example, with as-found {A:3} and as-left {A:5, B:7}, the
                // result is children 3, 5 and 7. A test found in neither dictionary adds no
                // section.
                if (lastAsFoundIndex.TryGetValue(test, out index))
                {
                    // The cast throws if the child at that index is not a Section.
                    sections.Add((Section)content.getChild(index));
                }
                if (lastAsLeftIndex.TryGetValue(test, out index))
                {
                    sections.Add((Section)content.getChild(index));
                }
            }
            return sections;
        }

        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport) => new MassComparatorReportXmlGenerator(filename, inReport);

        /// <summary>
        /// The index is not used; each call returns a new section whose two arguments are both
        /// empty strings.
        /// </summary>
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection) => new Section("", "");

        private class MassComparatorReportXmlGenerator : CertificateBaseXmlGenerator
        {
            public MassComparatorReportXmlGenerator(string filename, ICustomerReport inReport)
                : base(filename, inReport, new MassComparatorReportXmlSerializer())
            {
            }

            protected override void insertReportPrologue()
            {
                // Writes the XML declaration and the opening Report element with ReportType
                // MassComparator and the XML Schema instance and schema namespaces, to the base
                // class's stream writer.
                m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                m_StreamWriter.WriteLine("<Report ReportType=\"MassComparator\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:noNamespaceSchemaLocation=\"INPUT_LARSReport.xsd\">");
            }
        }

        private class MassComparatorReportXmlSerializer : SerializerDelegator
        {
            /// <summary>
            /// Starts from the provider's null serializer and registers a serializer for each of
            /// the four element names below.
            /// </summary>
            public MassComparatorReportXmlSerializer() : base(StdSerializerProvider.getNullSerializer())
            {
                addSerializer("Section", new MassComparatorSectionSerializer());
                addSerializer("Table", new MassComparatorTableSerializer());
                addSerializer("GroupedColumnTable", new MassComparatorAsFoundAsLeftTableSerializer());
                addSerializer("Signature", new MassComparatorSignatureSerializer());
            }
        }
    }
}
