/*
 * Configures the base Cellula report for functional tests. It turns on the summary section, takes
 * its front-page title and procedure text from the Aquarius texts with the device name filled in,
 * and plugs in the Aquarius functional-tests XML generator. The section hooks return fixed
 * results: the merged as-found/as-left list is a field this class never fills, and the
 * before-remarks and summary sections are empty.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class CellulaFunctionalTestsReport : CellulaBaseReport
    {
        /// <summary>
        /// Kept for the procedure text; with the default empty name, the format placeholder is
        /// filled with an empty string.
        /// </summary>
        private readonly string _deviceName;

        protected override bool HasSummarySection => true;

        protected override string FrontPageTitle => AquariusText.FunctionalTestReportTitle;

        protected override string ProcedureText => 
            string.Format(AquariusText.FunctionalTestReportProceedureText, _deviceName);

        public CellulaFunctionalTestsReport(ICustomerReport customerReport, string deviceName = "") : base(customerReport, deviceName)
        {
            _deviceName = deviceName;
        }

        /// <summary>
        /// Every call returns this same list instance, whatever arguments
        /// GetMergedAsFoundAsLeftSections receives.
        /// </summary>
        private List<Section> _reportSections = new List<Section>();
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            return _reportSections;
        }

        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            // Empty id and title; startIndexOfSection is not used.
            return new Section("", "");
        }

        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            // Both result dictionaries are ignored.
            return new Section("", "");
        }

        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new AquariusFunctionalTestsReportXmlGenerator(filename, inReport);
        }
    }
}
