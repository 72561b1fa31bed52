/*
 * Turns a SevenDirect customer report into the maintenance report. It reuses the certificate base
 * report but turns off the summary section and swaps the front-page title and date labels for
 * service wording. It writes through SevenDirectMaintenanceReportXmlGenerator, so the XML declares
 * the pHLabPM report type. Its merge step keeps as-found data only.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using static PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators.SevenDirectTest;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    public class SevenDirectMaintenanceReport : SevenDirectCertificateBaseReport
    {
        protected override bool HasSummarySection => false;
        protected override string FrontPageTitle => AnaSevenText.MaintenanceReportFrontPageTitle;
        protected override string TestingDateText => AnaSevenText.ServiceDate;
        protected override string NextTestingDateText => AnaSevenText.NextServiceDate;

        public SevenDirectMaintenanceReport(ICustomerReport customerReport, string deviceName = "")
            : base(customerReport, deviceName)
        {
        }

        /// <summary>
        /// Returns three sections in a fixed order: the as-found VisualChecksAndCleaning and
        /// ParameterCheck sections with their values cleared, then one InterfaceAndInputs section.
        /// That last section collects the as-found children of Interface, Inputs,
        /// InputsConductivity and InputsResistivity in that order. lastAsLeftIndex is never read,
        /// and a test with a negative as-found index adds nothing. The combined section is still
        /// added when it ends up empty.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content,
            Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            var sections = new List<Section>();
            var visualChecks = GetSectionUsingItemId("VisualChecksAndCleaning", CertificateWorkflowSection.AsFound);
            visualChecks.setValue("");
            sections.Add(visualChecks);
            
            var checkSection = GetSectionUsingItemId("ParameterCheck", CertificateWorkflowSection.AsFound);
            checkSection.setValue("");
            sections.Add(checkSection);

            var inputTests = new[] {Interface, Inputs, InputsConductivity, InputsResistivity};
            var additionalParameterCheckCertSection = new Section("InterfaceAndInputs",
                AnaSevenText.VerificationAndFunctionalChecks);

            foreach (var test in inputTests)
            {
                if (lastAsFoundIndex[test] >= 0)
                {
                    var asFoundSection = content.getChild(lastAsFoundIndex[test]);

                    for (var i = 0; i < asFoundSection.getNoOfChildren(); i++)
                    {
                        var child = asFoundSection.getChild(i);
                        additionalParameterCheckCertSection.addChild(ref child);
                    }
                }
            }
            
            sections.Add(additionalParameterCheckCertSection);

            return sections;

        }

        /// <summary>
        /// Every XML this report writes through GetXmlGenerator gets the pHLabPM prologue and the
        /// SevenDirect serializers.
        /// </summary>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new SevenDirectMaintenanceReportXmlGenerator(filename, inReport);
        }
    }
}
