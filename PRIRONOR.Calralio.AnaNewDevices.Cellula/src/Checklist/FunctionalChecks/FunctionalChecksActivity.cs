/*
 * Defines the functional-checks checklist: four required items, each with five options that map to
 * Passed, Failed, Passed, Presumption and None. OnReset rebuilds the items and then calls the base
 * reset. The title comes from CommonBaseClassesText, while the item texts come from CellulaText. A
 * static property builds a section id from the type's full name, "::" and the title after
 * BinSection.replaceUnallowedNameChar has processed it.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks
{
    /// <summary>
    /// Functional checks activity
    /// </summary>
    public class FunctionalChecksActivity : ChecklistReportActivity
    {
        /// <summary>
        /// Filled only by OnReset; Checklist returns this array directly.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Name
        /// </summary>
        public override string Name => CommonBaseClassesText.OperationalChecksTitle;

        /// <summary>
        /// The activity part of the id of its report section: its type and its name.
        /// </summary>
        public static string Name_FunctionalChecksCustomerReportBasePropertyController => typeof(FunctionalChecksActivity).FullName + "::" + PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.BinSection.replaceUnallowedNameChar(CommonBaseClassesText.OperationalChecksTitle);

        /// <summary>
        /// Entries
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Entries' options
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Builds new objects on each call: a reset creates 4 items × 5 options = 20 options, and
        /// each read of ChecklistOptions creates 5 more.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions() =>
            new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    // "Pass" and "Replaced" both map to Passed, so a replaced part counts as a
                    // passing check; "NeedAttention" yields Presumption and "NA" yields None.
                    Name = "Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption
                {
                    Name = "Balance:Replaced",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultNeedAttention",
                    RelatedResult = ExecutorResult.Presumption
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.None
                }
            };

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="recordService">record service</param>
        public FunctionalChecksActivity(IRecordService recordService)
            : base(ChecklistActivityState.ExecutionRequired, recordService)
        {
        }

        protected override void OnReset()
        {
            // Here the second argument is looked up from CellulaText resources, while the third
            // stays a literal "Cellula:" key; every item is passed true and its own option array.
            _items = new[]
           {
                new ChecklistItem(
                    "A)",
                    CellulaText.TouchFunctionalityWorksProperly,
                    "Cellula:TouchFunctionalityWorksProperly",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "B)",
                    CellulaText.DisplayFunctionsWithoutErrors,
                    "Cellula:DisplayFunctionsWithoutErrors",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "C)",
                    CellulaText.PowerButtonIsResponsive,
                    "Cellula:PowerButtonIsResponsive",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "D)",
                    CellulaText.StatusLightFunctionsProperly,
                    "Cellula:StatusLightFunctionsProperly",
                    CreateOptions(),
                    true)
            };

            // The base reset is called only after the four new items are in place.
            base.OnReset();
        }
    }
}
