/*
 * Defines the visual-checks checklist: twelve required items labelled A) to L), each answered with
 * one of five options that map to Passed, Failed, Passed, Presumption and None. OnReset builds a
 * new item array and then calls the base reset, and Checklist returns that array unchanged.
 * ChecklistOptions and every item call CreateOptions, so no two of them share option objects. The
 * item texts are literal strings that match the key after "Cellula:", while the activity name
 * comes from CellulaText.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks
{
    /// <summary>
    /// Visual checks activity
    /// </summary>
    public class VisualChecksActivity : ChecklistReportActivity
    {
        /// <summary>
        /// Assigned only by OnReset, so the items visible through Checklist are the set from the
        /// latest reset.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Name
        /// </summary>
        public override string Name => CellulaText.Visualchecks;

        /// <summary>
        /// Entries
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Entries' options
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Returns a new array of new options each time: one reset makes 12 items × 5 options = 60
        /// option objects, and each read of ChecklistOptions makes another 5.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions() =>
            new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    // Two options lead to Passed ("Pass" and "Replaced"), so RelatedResult alone
                    // cannot tell them apart; the name can. "NeedAttention" maps to Presumption
                    // and "NA" to None.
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
        public VisualChecksActivity(IRecordService recordService)
            : base(ChecklistActivityState.ExecutionRequired, recordService)
        {
        }

        protected override void OnReset()
        {
            // Items run from "A)" to "L)", twelve in total. Each has a literal text, a "Cellula:"
            // key with the same wording, its own options and true. To add an item, give it the
            // next label and call CreateOptions for it, so it does not share options with another
            // item.
            _items = new[]
           {
                new ChecklistItem(
                    "A)",
                    "DisplayHasNoDeadPixels",
                    "Cellula:DisplayHasNoDeadPixels",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "B)",
                    "TouchscreenHasNoSignsOfWearOrDamage",
                    "Cellula:TouchscreenHasNoSignsOfWearOrDamage",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "C)",
                    "HousingIsNotDamaged",
                    "Cellula:HousingIsNotDamaged",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "D)",
                    "LidOfTheDeviceIsProperlyMountedMovesSmoothlyAndClosesProperly",
                    "Cellula:LidOfTheDeviceIsProperlyMountedMovesSmoothlyAndClosesProperly",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "E)",
                    "AdapterIsPresentAndNotDamaged",
                    "Cellula:AdapterIsPresentAndNotDamaged",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "F)",
                    "AdapterTypeLabelIsPresent",
                    "Cellula:AdapterTypeLabelIsPresent",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "G)",
                    "ThreeRubberFeetArePresentOnTheBottomOfTheDevice",
                    "Cellula:ThreeRubberFeetArePresentOnTheBottomOfTheDevice",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "H)",
                    "PowerSupplyIsOriginalTheCablesAndConnectorsAreNotDamaged",
                    "Cellula:PowerSupplyIsOriginalTheCablesAndConnectorsAreNotDamaged",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "I)",
                    "ScrewsAreInPlaceAndTight",
                    "Cellula:ScrewsAreInPlaceAndTight",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "J)",
                    "ProngsAreCorrectCountrySpecific",
                    "Cellula:ProngsAreCorrectCountrySpecific",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "K)",
                    "CableCanBeAssembledWithTheProngs",
                    "Cellula:CableCanBeAssembledWithTheProngs",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "L)",
                    "AdapterSlotIsFreeOfVisibleContaminationOrBuildupOfDustAndDirt",
                    "Cellula:AdapterSlotIsFreeOfVisibleContaminationOrBuildupOfDustAndDirt",
                    CreateOptions(),
                    true)
            };

            // The base reset runs only after _items holds the twelve new items.
            base.OnReset();
        }
    }
}
