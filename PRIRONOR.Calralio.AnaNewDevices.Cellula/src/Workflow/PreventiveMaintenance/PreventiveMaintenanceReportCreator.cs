using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceInterface;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.ReportHelper;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PerformanceVerification;
using System;

using static PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.FinalReportHelper;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance
{
    /// <summary>
    /// The customer report creator for the PreventiveMaintenance workflow.
    /// </summary>
    public class PreventiveMaintenanceReportCreator : WorkflowProCustomerReportCreator
    {
        #region Constructor
        /// <summary>
        /// Constructor of the PreventiveMaintenance workflow.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="armService"></param>
        public PreventiveMaintenanceReportCreator(ICore core, IArmService armService)
            : base(core, armService)
        {

        }
        #endregion


        /// <summary>
        /// Initialize the preventive maintenance customer report by provided the essential xml head string. 
        /// </summary>
        /// <param name="reportType">
        /// dedicated report type string inside of this initialize function
        /// </param>
        /// <returns>
        /// the initalized preventive maintenance customer report
        /// </returns>
        public override ICustomerReport Initialize(TypeOfReport reportType)
        {
            // Reset runs before the type check, so an unsupported type also clears any earlier
            // state.
            Reset();


            if (TypeOfReport.CYTODIRECT_MAINTENANCE == reportType)
            {
                _ReportType = reportType;
                // These values form the XML prologue and the root element with its schema and
                // report type attributes; the schema name has to match the downstream report
                // input.
                _XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                _XMLRootNoteName = "Report";
                _XMLRootNoteAttributeXmlnsXsiNoNamespaceSchemaLocation = "INPUT_CytoDirectMaintenance.xsd";
                _XMLRootNoteAttributeReportType = "CytoDirectMaintenance";
                _XMLEpilogue = null;

                Logger.Debug("Info: WorkflowProCustomerReportCreator has been initialized");


                SetUpSerializerDictionary(_ReportType);

                return new CustomerReport();
            }
            else
            {
                Logger.Error("Error: Report Type is not supported, ReportCreator has not been initialized");
            }

            // A null return means the report type is not supported; callers must handle it.
            return null;
        }

        /// <summary>
        /// Set up the serializer dictionary based on the bin data types. 
        /// </summary>
        /// <param name="reportType">
        /// dedicated report type string inside of this initialize function
        /// </param>
        protected override void SetUpSerializerDictionary(TypeOfReport reportType)
        {
            // This checks the _ReportType field, not the parameter, so Initialize has to set the
            // field before calling this method.
            if (TypeOfReport.CYTODIRECT_MAINTENANCE == _ReportType)
            {
                base.SetUpSerializerDictionary(reportType);

                // Add throws if the base already registered "BinSection", or if this runs twice
                // without the dictionary being cleared.
                _SerializerDictionary.Add("BinSection", new XMLSerializer());
            }
            else
            {
                Logger.Error("Error: Report Type is not supported, no serializer has been added");
            }
        }


        public override ICustomerReport GetNewCustomerReportForFinalFile(TypeOfReport reportType)
        {
            return new CustomerReport();
        }

        /// <summary>
        /// Assemble final report by adding all kinds of custom specific sections to the customer report. 
        /// </summary>
        /// <param name="reportType">
        /// dedicated report type string inside of this initialize function
        /// </param>
        /// <param name="collectedBinData"> 
        /// the empty collectedBinData customer report to add collected bin data to
        /// during this procedure will keep unchanged
        /// </param>
        /// <param name="finalReport">
        /// the customer report to add information to
        /// </param>
        /// <returns>
        /// the final customer report which has informations about the service date and 
        /// the active instrument service information added
        /// </returns>
        public override async Task<ICustomerReport> AssembleFinalReport(
            TypeOfReport reportType, ICustomerReport collectedBinData, ICustomerReport finalReport)
        {
            //works in the first page (first content within the body tag)
             addReportTitleSectionToFirstPage(reportType, ref finalReport, CellulaText.MaintenanceReportTitle);


            //get the main content item where all the useful bin information are stored
            ICustomerReportItem MainContentItem = getBinMainContentItem(collectedBinData);
            // Without collected bin data, only the title section is produced.
            if (MainContentItem == null)
            {
                return finalReport;
            }

            //Add summary and service date in front page.
            CellulaReportHelper.addProcedureSectionToFirstPage(reportType, ref MainContentItem, 
                ref finalReport, CellulaText.MaintenanceReportProcedure, _core);


            

            // Works in the first page (first content within the body tag) 
            string url = await GetSignatureFile();
            // The signature section has to follow the procedure section, because both are added to
            // the first page in call order.
            addSectionWithSignatureAndTestingDatesToFirstPage(reportType, ref finalReport, url);

            //Working in the main page (second content within the body tag)

            addSectionSummaryToMainPage(reportType, ref MainContentItem, ref finalReport);

            //adding instrument info to customer report. 
            CellulaReportHelper.addSectionInstrumentInformationToMainPage(ref finalReport, _core);


            //adding Visual checks
            addStdVisualChecksAndCleaningSectionToMainContent(ref MainContentItem, ref finalReport,
                    "ChecklistReportActivity::PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks.VisualChecksActivity::Visual checks",
                    "ChecklistReportActivity::PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning.CleaningActivity::Cleaning");


            //adding functional tests
            CellulaReportHelper.addFunctionalTestsSectionToMainPage(
                ref MainContentItem, ref finalReport);


            //adding remarks
            addSectionRemarksToMainPage(ref MainContentItem, ref finalReport,
                "IReportActivity::PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport.CreateReportActivity");

            
            return finalReport;
        }

        /// <summary>
        /// Add Summary section to the customer report main page,
        /// this section consists of the important status frome the visual checks,
        /// cleaning activity and the functional tests.  
        /// </summary>
        /// <param name="reportType">
        /// dedicated report type string inside of this initialize function
        /// </param>
        /// <param name="BinParent">
        /// the customer report bin parents, from which all bin data will be extracted
        /// </param>
        /// <param name="finalReport">
        /// the customer report to add informations to 
        /// </param>
        protected virtual void addSectionSummaryToMainPage(
            TypeOfReport reportType,
            ref ICustomerReportItem BinParent, ref ICustomerReport finalReport)
        {
            // Each name at a given index belongs to the chapter ID at the same index in
            // statusChapter, so the two lists have to stay aligned.
            List<string> overallSatusNames = new List<string>();
            overallSatusNames.Add(CellulaText.Visualchecks);
            overallSatusNames.Add(CellulaText.CleaningActivityName);
            overallSatusNames.Add(CellulaText.Functionalchecks);

            List<string> statusChapter = new List<string>();
            // These IDs combine the chapter type and the chapter title, so renaming a chapter
            // title in the workflow breaks the summary match.
            statusChapter.Add("ChapterBasePro::PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter.SingleActivityChapter::Visual checks");
            statusChapter.Add("ChapterBasePro::PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter.SingleActivityChapter::Cleaning");
            statusChapter.Add("ChapterBasePro::PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.Chapter.FunctionalTestsChapter::Functional tests");

            FinalReportHelper.addSectionSummaryToMainPage(
                NamedTableType.THREECOLUMN, ref BinParent, ref finalReport, overallSatusNames, statusChapter);
        }

    }
}
