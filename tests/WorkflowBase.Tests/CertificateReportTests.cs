/*
 * Fills a mass comparator customer report file section by section and checks the certificate XML
 * that the file handler makes from it and hands to the Dsm object. The constructor creates a fresh
 * report file for each test. Add builds a Section, with an optional value and children, and
 * appends it; AddTest and AddToolInfo are shorthands for a test result and a tool info data
 * control. Summary parses the written report and returns the label and the two result columns of
 * each row under the Summary section, which the tests compare with the expected as-found and
 * as-left outcomes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using Xunit;

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// The certificate report: the customer report file the steps filled is turned into the
    /// certificate XML by the file handler and handed to DSM.
    /// </summary>
    public class CertificateReportTests
    {
        private readonly Dsm _dsm = new Dsm();
        private readonly CertificateFiles _files;

        public CertificateReportTests()
        {
            _files = new CertificateFiles(_dsm.Core, _dsm.Arm);
            _files.CreateFile(TypeOfReport.MassComparatorCertificate);
        }

        private void Add(string id, string title, string value = null, params ICustomerReportItem[] children)
        {
            // A null value selects the two-argument Section constructor, so the section carries no
            // value at all.
            var section = value == null ? new Section(id, title) : new Section(id, title, value);
            foreach (var child in children)
            {
                // addChild takes its argument by ref and a foreach variable cannot be passed by
                // ref, hence the local copy.
                var item = child;
                section.addChild(ref item);
            }

            _files.AddDataToFile(section);
        }

        private void AddTest(CertificateTest test, ExecutorResult result) => Add(test.ToString(), test.ToString(), result.ToString());

        private void AddToolInfo() => Add(TypeOfControl.DataControl.ToString(), TypeOfDataControl.ToolInfo.ToString());

        private string[][] Summary()
        {
            var report = XDocument.Parse(File.ReadAllText(_files.ReportPath));
            // Single fails if the report has no Summary section or more than one.
            return report.Root.Elements("Section").Single(s => (string)s.Attribute("Key") == "Summary").Descendants("LabeledTwoColumnsWithSpaceRow")
                .Select(row => new[] { (string)row.Attribute("Label"), (string)row.Attribute("Column1"), (string)row.Attribute("Column2") }).ToArray();
        }

        [Fact]
        public async Task FileHandlerWritesTheCertificateOfTheCollectedReportAndHandsItToDsm()
        {
            // Eccentricity is added twice, failing before the tool info and passing after it; the
            // summary shows the failure in the first column and the pass in the second, while
            // Linearity, added only before, gets NA in the second.
            AddTest(CertificateTest.Eccentricity, ExecutorResult.Fail);
            AddTest(CertificateTest.Linearity, ExecutorResult.Pass);
            AddToolInfo();
            AddTest(CertificateTest.Eccentricity, ExecutorResult.Pass);
            Add("CertificateData", "AdditionalCertificateData", null,
                new Text(AdditionalCertificateData.NextServiceDate.ToString(), string.Empty, "2030-06-30"),
                new Text(AdditionalCertificateData.Remarks.ToString(), string.Empty, "Pan <200 g> replaced"));

            await _files.CreateDefReportXmlAsync();

            // The report path appears once, so the certificate was handed to the Dsm object
            // exactly once.
            Assert.Equal(new[] { _files.ReportPath }, _dsm.Uploads);
            Assert.Equal(new[]
            {
                new[] { "Eccentricity", WorkflowBaseText.ChecklistResultFail, WorkflowBaseText.ChecklistResultPass },
                new[] { "Linearity", WorkflowBaseText.ChecklistResultPass, WorkflowBaseText.NA },
            }, Summary());
            var report = XDocument.Parse(File.ReadAllText(_files.ReportPath));
            Assert.Contains(report.Descendants("TwoColumnRow"), row => (string)row.Attribute("Key") == "NextTestingDate" && (string)row.Attribute("Column2") == "2030-06-30");
            // The remark keeps its angle brackets after parsing, so the text survived XML
            // escaping.
            Assert.Contains(report.Descendants("OneColumnRow"), row => (string)row.Attribute("Column1") == "Pan <200 g> replaced");
        }

        [Fact]
        public async Task ATestTitleWithAnAmpersandGivesAWellFormedCertificate()
        {
            // The ampersand in the title must be escaped in the written XML, or XDocument.Parse
            // below would throw.
            Add(CertificateTest.Linearity.ToString(), "Linearity & drift", ExecutorResult.Pass.ToString());
            AddToolInfo();

            await _files.CreateDefReportXmlAsync();

            var report = XDocument.Parse(File.ReadAllText(_files.ReportPath));
            Assert.Contains(report.Descendants("Section"), section => (string)section.Attribute("Label") == "Linearity & drift");
        }

        [Fact]
        public async Task RepairMeasuredOnlyAfterwardsIsShownAsLeft()
        {
            AddTest(CertificateTest.Eccentricity, ExecutorResult.Pass);
            AddToolInfo();
            Add(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.AsFoundRepairAndAsLeft.ToString(), null,
                new Text("FinishOption", FinishTestOption.AsLeftTest.ToString()));
            // With the repair finished as an as-left test, the results measured before it are as-left results.
            var report = new Certificate(_files.GetActCustomerReport());
            // The workflow control is read back from the collected report before any certificate
            // is written.
            Assert.Equal(TypeOfWorkflowControl.AsFoundRepairAndAsLeft, report.GetWorkflowControl());

            await _files.CreateDefReportXmlAsync();

            // Eccentricity, measured once before the repair control, moves to the as-left column,
            // and the as-found column shows NA.
            Assert.Equal(new[] { new[] { "Eccentricity", WorkflowBaseText.NA, WorkflowBaseText.ChecklistResultPass } }, Summary());
        }

        [Fact]
        public async Task ExportSkipsAnUnknownDocumentTypeAndFailsOnARefusedUpload()
        {
            // A report with no workflow control section yields NA.
            Assert.Equal(TypeOfWorkflowControl.NA, new Certificate(_files.GetActCustomerReport()).GetWorkflowControl());
            // With no document type known, the export uploads nothing and does not throw.
            _dsm.DocumentType = null;
            await _files.CreateDefReportXmlAsync();
            Assert.Empty(_dsm.Uploads);

            _dsm.DocumentType = new DSM.Arm.V1.ServiceDocumentType { Name = "Certificate" };
            _dsm.UploadSucceeds = false;
            // ThrowsAsync checks the exact type, so a refused upload must surface as a plain
            // Exception and not a subclass.
            await Assert.ThrowsAsync<Exception>(() => _files.CreateDefReportXmlAsync());
        }
    }
}
