/*
 * Builds the maintenance-workflow report on top of the functional tests report. It replaces the
 * title, procedure text, section list, summary table, recommendations section and XML generator.
 * Results sit in the top-level children of ContentItem, each identified by an item id equal to a
 * DrabeBexActivity name. Every lookup scans those children from last to first and stops at the
 * first hit, so a repeated id resolves to its last occurrence. GetInspectedParts reads the
 * visual-checks checklist and turns matching rows into spare-part names through PartsConversion.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    /// <summary>
    /// This class handles the xml data for the Maintenance workflow.
    /// </summary>
    public class DrabeBexMaintenanceReport : DrabeBexFunctionalTestsReport
    {
        protected override string FrontPageTitle => DrabeBexText.DrabeBexMaintenanceReportFrontPageTitle;

        protected override string ProcedureText => DrabeBexText.MaintenanceReportProcedureText;

        /// <summary>
        /// Maps an inspection checklist description to the spare part it concerns, and GetPartName
        /// looks entries up by exact key. Both rack inspections map to the same part, so
        /// GetInspectedParts can return that name twice. The collection initializer adds entries
        /// one at a time, so two keys resolving to the same text would make construction throw.
        /// </summary>
        private readonly Dictionary<string, string> PartsConversion = new Dictionary<string, string>{
            { DrabeBexText.InspectPowerCable, DrabeBexText.SparePartPowerSupply},
            { DrabeBexText.InspectPowerSocket, DrabeBexText.SparePartPowerSocket},
            { DrabeBexText.InspectUsbCable, DrabeBexText.SparePartUsbCable},
            { DrabeBexText.InspectHousingBase, DrabeBexText.SparePartHousing},
            { DrabeBexText.InspectHousingTower, DrabeBexText.SparePartTowerHousing},
            { DrabeBexText.InspectHousingArm, DrabeBexText.SparePartArmHousing},
            { DrabeBexText.InspectRubberFeet, DrabeBexText.SparePartRubberFeet},
            { DrabeBexText.InspectTightScrews, DrabeBexText.SparePartScrew},
            { DrabeBexText.InspectPowerButton, DrabeBexText.SparePartPowerButton},
            { DrabeBexText.InspectStatusLed, DrabeBexText.SparePartStatusLed},
            { DrabeBexText.InspectSampleRack, DrabeBexText.SparePartRack},
            { DrabeBexText.InspectSamplingPosition, DrabeBexText.SparePartRack},
            { DrabeBexText.InspectPeripheralsWithTubes, DrabeBexText.SparePartPeripheralsWithTubes},
            { DrabeBexText.InspectProtectiveCover, DrabeBexText.SparePartProtectiveCover},
            { DrabeBexText.InspectVialSeal, DrabeBexText.SparePartVialSeal},
            { DrabeBexText.InspectOvenVialCompartment, DrabeBexText.SparePartVials},
            { DrabeBexText.InspectNeedleUnit, DrabeBexText.SparePartNeedle},
            { DrabeBexText.InspectTitrationHead, DrabeBexText.SparePartTitrationHead},
            { DrabeBexText.InspectDryingUnit, DrabeBexText.SparePartDryingUnit},
            { DrabeBexText.InspectRinsingStation, DrabeBexText.SparePartRinsingUnit}};

        public DrabeBexMaintenanceReport(ICustomerReport customerReport) : base(customerReport)
        {
        }

        protected override int GetControlIndex(TypeOfControl typeOfControl)
        {
            // Search for the existence of a group in an inverse order so the one with GSST is always chosen
            // instead of the default one in case GSST is found.
            if (ContentItem != null)
            {
                // Example: with child ids [VisualChecks, Cleaning, Cleaning], asking for Cleaning
                // returns 2, not 1; a null ContentItem or no match returns -1.
                for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
                {
                    if (ContentItem.getChild(i).getItemId() == typeOfControl.ToString())
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Collects one result per activity from ContentItem and splits them into the five phase
        /// dictionaries of MaintenanceResult. When ContentItem is null, every dictionary is
        /// returned empty rather than null.
        /// </summary>
        public MaintenanceResult GetMaintenanceResults()
        {
            var inspectionCleaningAndPartsResults = new Dictionary<object, ExecutorResult>();
            var functionalTestsResults = new Dictionary<object, ExecutorResult>();
            var adjustmentsResults = new Dictionary<object, ExecutorResult>();
            var testsAfterAdjustmentsResults = new Dictionary<object, ExecutorResult>();
            var closingStepsResults = new Dictionary<object, ExecutorResult>();
            var testValues = new Dictionary<object, ExecutorResult>();

            if (ContentItem != null)
            {
                // 1.: Retrieve result for every test to group them later
                foreach (var test in System.Enum.GetValues(TestTypeEnum))
                {
                    // The break below keeps only the last child with this id, so testValues holds
                    // at most one entry per activity and the Add calls in step 2 never meet a
                    // duplicate key.
                    for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
                    {
                        if (ContentItem.getChild(i).getItemId() == test.ToString())
                        {
                            // The enum values are used as keys, and the switch below casts them to
                            // DrabeBexActivity, so TestTypeEnum must be that enum type.
                            testValues[test] = GetExecutorResult(ContentItem.getChild(i).getValue());
                            break;
                        }
                    }
                }

                // 2.: Group all tests appropriately
                foreach (var pair in testValues)
                {
                    // An activity with no case below is read into testValues but placed in no
                    // group. ResetStatistics counts with inspection here, and
                    // MechanicalTestsAfterAdjustment gets its own group.
                    switch ((DrabeBexActivity)pair.Key)
                    {
                        case DrabeBexActivity.VisualChecks:
                        case DrabeBexActivity.Cleaning:
                        case DrabeBexActivity.ReplacedParts:
                        case DrabeBexActivity.ResetStatistics:
                            inspectionCleaningAndPartsResults.Add(pair.Key, pair.Value);
                            break;
                        case DrabeBexActivity.BasicTests:
                        case DrabeBexActivity.MechanicalTests:
                        case DrabeBexActivity.SensorTests:
                        case DrabeBexActivity.PumpsTest:
                        case DrabeBexActivity.PxPumpsManualTest:
                        case DrabeBexActivity.StirrerTest:
                        case DrabeBexActivity.CoverUpTest:
                        case DrabeBexActivity.OptionsTests:
                        case DrabeBexActivity.KfManualTests:
                        case DrabeBexActivity.ManualValveTest:
                        case DrabeBexActivity.PressureLeakageTests:
                            functionalTestsResults.Add(pair.Key, pair.Value);
                            break;
                        case DrabeBexActivity.ArmRackAdjustment:
                        case DrabeBexActivity.TowerAdjustment:
                        case DrabeBexActivity.RotationPositionAdjustment:
                        case DrabeBexActivity.RinsingStationAdjustment:
                            adjustmentsResults.Add(pair.Key, pair.Value);
                            break;
                        case DrabeBexActivity.MechanicalTestsAfterAdjustment:
                            testsAfterAdjustmentsResults.Add(pair.Key, pair.Value);
                            break;
                        case DrabeBexActivity.NextServiceDate:
                        case DrabeBexActivity.GsstReference:
                        case DrabeBexActivity.Recommendations:
                            closingStepsResults.Add(pair.Key, pair.Value);
                            break;
                    }
                }
            }

            // ClosingStepsResults also carries NextServiceDate and Recommendations, while the
            // summary table scores only GsstReference from the closing steps.
            return new MaintenanceResult
            {
                InspectionCleaningAndPartsResults = inspectionCleaningAndPartsResults,
                FunctionalTestsResults = functionalTestsResults,
                AdjustmentsResults = adjustmentsResults,
                TestsAfterAdjustmentResults = testsAfterAdjustmentsResults,
                ClosingStepsResults = closingStepsResults
            };
        }

        /// <summary>
        /// Always returns four sections in this fixed order: maintenance, functional tests,
        /// adjustments, operational check.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content,
            Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            return new List<Section>() {
                CreateMaintenanceSection(content),
                CreateFunctionalTestsSection(content), CreateAdjustmentsSection(content),CreateOperationalCheckSection(content)
            };
        }

        private Section CreateMaintenanceSection(ICustomerReportItem content)
        {
            // Only these three activities make up the maintenance section; ResetStatistics,
            // grouped with them in GetMaintenanceResults, does not appear here.
            var ids = new List<DrabeBexActivity>()
            {
                DrabeBexActivity.VisualChecks,
                DrabeBexActivity.Cleaning,
                DrabeBexActivity.ReplacedParts
            };

            var customReportItem = GetSection(content, Text.MaintenanceWorkflowTitle, ids);

            return customReportItem;
        }

        private Section CreateOperationalCheckSection(ICustomerReportItem content)
        {
            // Uses the single-activity GetSection below, so the section holds the children of the
            // last GsstReference item, or nothing if there is none.
            var customReportItem = GetSection(content, DrabeBexText.OperationalCheckTitle, DrabeBexActivity.GsstReference);

            return customReportItem;
        }
        /// <summary>
        /// Creates a section with an empty id and the given title, then adds every child of the
        /// last top-level item whose id equals the activity name. With a null content item or no
        /// match, the titled section comes back empty, not null.
        /// </summary>
        private Section GetSection(ICustomerReportItem content, string title, DrabeBexActivity id)
        {
            var section = new Section("", title);

            // Search for the existence of a group in an inverse order so the one with GSST is always chosen
            // instead of the default one in case GSST is found.
            if (content != null)
            {
                for (int i = content.getNoOfChildren() - 1; i >= 0; i--)
                {
                    if (content.getChild(i).getItemId() == id.ToString())
                    {
                        ICustomerReportItem child = content.getChild(i);

                        for (int childPosition = 0; childPosition < child.getNoOfChildren(); childPosition++)
                        {
                            ICustomerReportItem subChild = child.getChild(childPosition);

                            // addChild takes its argument by ref, which needs an assignable
                            // variable; that is why subChild is a local.
                            section.addChild(ref subChild);
                        }

                        // Stopping after the last matching item keeps earlier items with the same
                        // id from being appended too.
                        break;
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Supplies the generator that writes the DrabeBexMaintenance root element and serializes
        /// through the DrabeBex serializers.
        /// </summary>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new DrabeBexMaintenanceReportXmlGenerator(filename, inReport);
        }

        /// <summary>
        /// Whatever the start index, the section placed before the remarks is always the
        /// Recommendations section.
        /// </summary>
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            return CreateRecommendations();
        }

        private Section CreateRecommendations()
        {
            // Reads from ContentItem rather than a passed-in item; a null ContentItem gives an
            // empty Recommendations section.
            var customReportItem = GetSection(ContentItem, DrabeBexText.RecommendationsTitle, DrabeBexActivity.Recommendations);

            return customReportItem;
        }

        /// <summary>
        /// Builds a one-table summary with one row per phase. Each phase result starts as
        /// NotPerformed and is folded over its activities: once Fail it stays Fail, NotPerformed
        /// values are ignored, NotApplicable does not overwrite Pass, and any other value replaces
        /// the current one. Example: Pass, NotApplicable, Pass gives Pass. NotApplicable then Pass
        /// also gives Pass. Pass, Fail, Pass gives Fail.
        /// </summary>
        protected override Section CreateSummarySection(Dictionary<object, ExecutorResult> asFoundResults, Dictionary<object, ExecutorResult> asLeftResults)
        {
            var summary = new Section("", Text.Summary);

            var customReportItem = TableBuilder.createTable("", "", Text.Summary, Text.Status);

            ExecutorResult inspectionCleaningAndPartsResult = ExecutorResult.NotPerformed;
            ExecutorResult functionalTestsResults = ExecutorResult.NotPerformed;
            ExecutorResult adjustmentsResults = ExecutorResult.NotPerformed;
            ExecutorResult closingStepsResult = ExecutorResult.NotPerformed;

            // First validation of the results should come from the sections "As found"
            foreach (var pair in asFoundResults)
            {
                // "As found" results only include "Visual Checks", "Cleaning" and "Swap Parts" results
                switch ((DrabeBexActivity)pair.Key)
                {
                    case DrabeBexActivity.VisualChecks:
                    case DrabeBexActivity.Cleaning:
                    case DrabeBexActivity.ReplacedParts:
                        if (inspectionCleaningAndPartsResult != ExecutorResult.Fail)
                        {
                            if (pair.Value != ExecutorResult.NotPerformed)
                            {
                                // This guard keeps a skipped step from hiding an earlier Pass; a
                                // NotApplicable that arrives first is still kept until another
                                // value replaces it.
                                if (!(inspectionCleaningAndPartsResult == ExecutorResult.Pass && 
                                    pair.Value == ExecutorResult.NotApplicable))
                                {
                                    inspectionCleaningAndPartsResult = pair.Value;
                                }
                            }
                        }
                        break;
                    default: break;
                }
            }

            // After the steps in the "As found" section have been validated, the validation of "As left" steps should occur
            foreach (var pair in asLeftResults)
            {
                switch ((DrabeBexActivity)pair.Key)
                {
                    case DrabeBexActivity.BasicTests:
                    case DrabeBexActivity.MechanicalTests:
                    case DrabeBexActivity.SensorTests:
                    case DrabeBexActivity.PumpsTest:
                    case DrabeBexActivity.PxPumpsManualTest:
                    case DrabeBexActivity.StirrerTest:
                    case DrabeBexActivity.CoverUpTest:
                    case DrabeBexActivity.OptionsTests:
                    case DrabeBexActivity.KfManualTests:
                    case DrabeBexActivity.ManualValveTest:
                    case DrabeBexActivity.PressureLeakageTests:
                        if (functionalTestsResults != ExecutorResult.Fail)
                        {
                            if (pair.Value != ExecutorResult.NotPerformed)
                            {
                                if (!(functionalTestsResults == ExecutorResult.Pass &&
                                    pair.Value == ExecutorResult.NotApplicable))
                                {
                                    functionalTestsResults = pair.Value;
                                }
                            }
                        }
                        break;

                    case DrabeBexActivity.ArmRackAdjustment:
                    case DrabeBexActivity.TowerAdjustment:
                    case DrabeBexActivity.RotationPositionAdjustment:
                    case DrabeBexActivity.RinsingStationAdjustment:
                    // Unlike GetMaintenanceResults, the tests after adjustment are scored together
                    // with the adjustments here.
                    case DrabeBexActivity.MechanicalTestsAfterAdjustment:
                        if (adjustmentsResults != ExecutorResult.Fail)
                        {
                            if (pair.Value != ExecutorResult.NotPerformed)
                            {
                                if (!(adjustmentsResults == ExecutorResult.Pass &&
                                    pair.Value == ExecutorResult.NotApplicable))
                                {
                                    adjustmentsResults = pair.Value;
                                }
                            }
                        }
                        break;

                    case DrabeBexActivity.GsstReference:
                        // GSST is taken as is, without the folding used above; asLeftResults has a
                        // single entry per key, so there is only one value to take.
                        closingStepsResult = pair.Value;
                        break;

                    default: break;
                }
            }

            var table = (Table)customReportItem;

            string errorText = "";

            // This row is always added. Fail and Pass print their own text, while NotPerformed,
            // NotApplicable or any other value prints NA.
            TableBuilder.addDataRowToTable(table, errorText, errorText, Text.MaintenanceWorkflowTitle,
                inspectionCleaningAndPartsResult == ExecutorResult.Fail ? WorkflowBaseText.ChecklistResultFail :
                inspectionCleaningAndPartsResult == ExecutorResult.Pass ? WorkflowBaseText.ChecklistResultPass :
                    WorkflowBaseText.NA);

            // This cast yields the same table as above, so this row follows the maintenance row.
            var table2 = (Table)customReportItem;

            string errorText2 = "";

            TableBuilder.addDataRowToTable(table2, errorText2, errorText2, DrabeBexText.FunctionalTestTitle,
                functionalTestsResults == ExecutorResult.Fail ? WorkflowBaseText.ChecklistResultFail :
                functionalTestsResults == ExecutorResult.Pass ? WorkflowBaseText.ChecklistResultPass :
                    WorkflowBaseText.NA);

            string dummy = "";

            // Adjustments are optional
            if (adjustmentsResults == ExecutorResult.Pass || adjustmentsResults == ExecutorResult.Fail)
            {
                // Written only when adjustments passed or failed; when none were performed or all
                // were NotApplicable, the row is left out.
                TableBuilder.addDataRowToTable(
                    (Table)customReportItem, dummy, dummy, Text.Adjustments,
                    adjustmentsResults == ExecutorResult.Pass ? WorkflowBaseText.ChecklistResultPass :
                        WorkflowBaseText.ChecklistResultFail);
            }

            // No GSST result, or a NotPerformed one, means no operational check row.
            if (closingStepsResult != ExecutorResult.NotPerformed)
            {
                // If GSST was skipped (NotApplicable) then the report should say "n/a" instead of double skipped (Pass/Fail + Skipped)
                if (closingStepsResult == ExecutorResult.NotApplicable)
                {
                    if (ContentItem != null)
                    {
                        for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
                        {
                            string item = ContentItem.getChild(i).getItemId();

                            // The NA row is written only when a GsstReference item exists and has
                            // children; otherwise a skipped GSST adds no row at all.
                            if (item == DrabeBexActivity.GsstReference.ToString() && ContentItem.getChild(i).getNoOfChildren() > 0)
                            {
                                TableBuilder.addDataRowToTable(
                                    (Table)customReportItem, dummy, dummy, DrabeBexText.OperationalCheckTitle,
                                    WorkflowBaseText.NA);

                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Any value other than Pass, NotPerformed and NotApplicable is shown as Fail
                    // here.
                    TableBuilder.addDataRowToTable(
                        (Table)customReportItem, dummy, dummy, DrabeBexText.OperationalCheckTitle,
                        closingStepsResult == ExecutorResult.Pass ? WorkflowBaseText.ChecklistResultPass :
                            WorkflowBaseText.ChecklistResultFail);
                }
            }

            // The summary section holds just this one table.
            summary.addChild(ref customReportItem);

            return summary;
        }

        /// <summary>
        /// Returns the spare-part names for the visual-check rows whose answer equals
        /// selectedChecklistOption. It reads the last VisualChecks item and takes its first child
        /// as the checklist. In each row, child 0 is the description and child 1 the answer, so
        /// every row needs at least two children. Descriptions missing from PartsConversion add an
        /// empty string. With no ContentItem, no VisualChecks item or an empty one, the list is
        /// empty.
        /// </summary>
        public IEnumerable<string> GetInspectedParts(string selectedChecklistOption)
        {
            var parts = new List<string>();
            if (ContentItem != null)
            {
                for (int i = ContentItem.getNoOfChildren() - 1; i >= 0; i--)
                {
                    if (ContentItem.getChild(i).getItemId() == DrabeBexActivity.VisualChecks.ToString())
                    {
                        ICustomerReportItem child = ContentItem.getChild(i);

                        if (child.getNoOfChildren() <= 0)
                        {
                            break;
                        }

                        ICustomerReportItem list = child.getChild(0);
                        parts.Clear();

                        for (int position = 0; position < list.getNoOfChildren(); position++)
                        {
                            ICustomerReportItem item = list.getChild(position);

                            // String == is an exact ordinal match, so the option must carry the
                            // same text as the stored answer, including case.
                            if (item.getChild(1).getValue() == selectedChecklistOption)
                            {
                                parts.Add(GetPartName(item.getChild(0).getValue()));
                            }
                        }

                        break;
                    }
                }
            }

            return parts;
        }

        private string GetPartName(string description)
        {
            // Returns the value of the first key equal to the description, or string.Empty when
            // there is none. Example: DrabeBexText.InspectSamplingPosition yields
            // DrabeBexText.SparePartRack.
            foreach (var part in PartsConversion.Where(part => part.Key == description))
            {
                return part.Value;
            }

            return string.Empty;
        }
    }
}
