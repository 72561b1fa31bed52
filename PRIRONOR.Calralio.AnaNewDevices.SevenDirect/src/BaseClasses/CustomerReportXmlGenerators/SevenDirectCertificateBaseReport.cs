/*
 * Builds a device family's certificate report on top of a shared certificate base report. It
 * supplies the test enum, titles and XML generator that the base needs. It adds a technical
 * specifications section before the measurements and a certification tools section before the
 * remarks. The device name given at construction is kept to pick a device type, which decides the
 * specification tables. Public helpers read back per-test result file names, the certification
 * tools section for either phase, and the config files recorded in the as-found phase, while the
 * summary gains an overall row.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators
{
    public abstract class SevenDirectCertificateBaseReport : AnaNewDevicesCertificateBaseReport
    {
        /// <summary>
        /// Kept here because GetDeviceType matches it against exact device names; the empty default
        /// maps to the None type.
        /// </summary>
        private readonly string _deviceName;

        protected override System.Type TestTypeEnum => typeof(SevenDirectTest);
        protected override string FrontPageTitle => AnaSevenText.CertificateFrontPageTitle;
        protected override string ProcedureText => AnaSevenText.CertificateReportProceedureText;

        public SevenDirectCertificateBaseReport(ICustomerReport customerReport, string deviceName = "")
            : base(customerReport, deviceName)
        {
            _deviceName = deviceName;
        }

        public Dictionary<SevenDirectTest, string> GetAsFoundResultsFileNames()
        {
            return GetResultsFileNames(CertificateWorkflowSection.AsFound);
        }

        public Dictionary<SevenDirectTest, string> GetAsLeftResultsFileNames()
        {
            return GetResultsFileNames(CertificateWorkflowSection.AsLeft);
        }

        /// <summary>
        /// Each entry of the chosen phase's sections becomes one entry keyed by the test enum. A
        /// test whose section is null maps to an empty string rather than being dropped, so callers
        /// still get a key for it.
        /// </summary>
        public Dictionary<SevenDirectTest, string> GetResultsFileNames(CertificateWorkflowSection workflowSection)
        {
            var headerFileNames = new Dictionary<SevenDirectTest, string>();
            var resultSection = GetSections(workflowSection);
            foreach (var keyValuePair in resultSection)
            {
                if (keyValuePair.Value != null)
                {
                    headerFileNames.Add((SevenDirectTest)keyValuePair.Key, GetResultsFileNameFromSection(keyValuePair.Value));
                }
                else
                {
                    headerFileNames.Add((SevenDirectTest)keyValuePair.Key, string.Empty);
                }
            }
            return headerFileNames;
        }

        public Section GetCertificationToolsSection(CertificateWorkflowSection workflowSection)
        {
            // Uses the same item id that CreateSectionBeforeRemarks gives its own new section.
            return GetSectionUsingItemId("Certification Tools", workflowSection);
        }

        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateXmlGenerator(filename, inReport);
        }

        protected override Section CreateSectionBeforeMeasurements()
        {
            var section = new Section("TechnicalSpecificationsOfInstrument", AnaSevenText.TechnicalSpecificationsTitle);

            // The tables depend on the device type, so an unrecognised device name reaches the
            // helper as None.
            foreach (var table in SevenDirectTableHelper.GetTechnicalSpecificationsTables(GetDeviceType()))
            {
                // addChild takes its argument by ref, and a foreach iteration variable cannot be
                // passed by ref, hence the local copy.
                var padding = table;
                section.addChild(ref padding);
            }

            return section;
        }

        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            var retSection = new Section("Certification Tools", AnaSevenText.CertificationToolsTitle);
            var asFoundSection = GetCertificationToolsSection(CertificateWorkflowSection.AsFound);
            var asLeftSection = GetCertificationToolsSection(CertificateWorkflowSection.AsLeft);
            
            // The outer loop runs over the known titles, so output is grouped by title in the
            // order of the dictionary's values, with matching as-found tables before as-left ones.
            // A child whose id matches no title is left out, and a title present in both phases
            // appears twice.
            foreach (var tableTitle in SevenDirectTableHelper.ServiceToolTableTitle.Values)
            {
                for (var i = 0; i < asFoundSection.getNoOfChildren(); i++)
                {
                    var section = asFoundSection.getChild(i);
                    if (section.getItemId() == tableTitle)
                        retSection.addChild(ref section);
                }

                for (var i = 0; i < asLeftSection.getNoOfChildren(); i++)
                {
                    var section = asLeftSection.getChild(i);
                    if (section.getItemId() == tableTitle)
                        retSection.addChild(ref section);
                }
            }
            return retSection;
        }

        public List<string> GetListOfConfigFilesUsed()
        {
            var retList = new List<string>();
            // Only the as-found phase is read; each child's value becomes one entry, in child
            // order.
            var section = GetSectionUsingItemId("ListOfConfigFilesUsed", CertificateWorkflowSection.AsFound);
            for (var i = 0; i < section.getNoOfChildren(); i++)
            {
                retList.Add(section.getChild(i).getValue());
            }
            return retList;
        }

        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            var section = base.CreateSummarySection(asFoundResults, asLeftResults);

            // Each phase's overall result is Fail if any test failed, otherwise Pass if any
            // passed, otherwise NA, which includes an empty result set. For example {Pass, NA,
            // Fail} gives Fail and {NA, Pass} gives Pass. The row is appended to the base
            // summary's first child, which must be a Table for the cast to succeed.
            TableBuilder.addDataRowToTable((Table)section.getChild(0), "",
                    AnaSevenText.Overall,
                    asFoundResults.Values.Any(x => x == ExecutorResult.Fail)
                        ? AnaSevenText.Fail
                        : asFoundResults.Values.Any(x => x == ExecutorResult.Pass)
                            ? AnaSevenText.Pass
                            : AnaSevenText.NA,
                    asLeftResults.Values.Any(x => x == ExecutorResult.Fail)
                        ? AnaSevenText.Fail
                        : asLeftResults.Values.Any(x => x == ExecutorResult.Pass)
                            ? AnaSevenText.Pass
                            : AnaSevenText.NA);

            return section;
        }
        private SevenDirectDeviceType GetDeviceType()
        {
            // Case-sensitive exact match on the full name; SD20 and SD50 share Resistivity, and
            // any other name gives None.
            switch (_deviceName)
            {
                case "SevenDirect SD20":
                case "SevenDirect SD50":
                    return SevenDirectDeviceType.Resistivity;
                case "SevenDirect SD30":
                    return SevenDirectDeviceType.Conductivity;
                case "SevenDirect SD23":
                    return SevenDirectDeviceType.Dual;
                default:
                    return SevenDirectDeviceType.None;
            }
        }
    }
}
