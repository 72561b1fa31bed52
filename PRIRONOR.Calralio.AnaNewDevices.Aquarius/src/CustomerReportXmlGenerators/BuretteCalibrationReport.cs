/*
 * Configures the shared Aquarius report for burette calibration with a reduced layout. It has no
 * summary section, an empty front-page title and no procedure text. It contributes no merged
 * as-found/as-left sections. The section before the remarks has an empty title and empty content.
 * Output is written by the functional-tests XML generator, and modules are created as
 * BuretteCalibrationModule objects.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    public class BuretteCalibrationReport : BaseClasses.CustomerReportXmlGenerators.AquariusBaseReport
    {
        
        protected override bool HasSummarySection
        {
            get { return false; }
        }

        protected override string FrontPageTitle
        {
            get { return string.Empty; }
        }

        protected override string ProcedureText
        {
            get { return string.Empty; }
        }

        public BuretteCalibrationReport(ICustomerReport customerReport, string deviceName = "") : base(customerReport, deviceName)
        {
        }

        /// <summary>
        /// All three arguments are ignored, and an empty list is returned, so no merged
        /// as-found/as-left sections come from this report.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, 
                                                                        Dictionary<object, int> lastAsFoundIndex, 
                                                                        Dictionary<object, int> lastAsLeftIndex)
        {
            return new List<Section>();
        }

        /// <summary>
        /// startIndexOfSection is not used, and the returned section is built from two empty
        /// strings.
        /// </summary>
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            return new Section("", "");
        }

        /// <summary>
        /// Reuses the functional-tests generator, so this report gets that generator's prologue and
        /// serializer.
        /// </summary>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new AquariusFunctionalTestsReportXmlGenerator(filename, inReport);
        }

        /// <summary>
        /// Module type, model, serial number and software version are passed through unchanged to
        /// the burette-specific module.
        /// </summary>
        protected override BaseClasses.Workflow.DefineModules.Data.IAquariusModule GetAquariusModule(PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
        {
            return new BuretteCalibrationModule(moduleType, modelName, serialNumber, softwareVersion);
        }
    }
}
