/*
 * Supplies the fixed visual-inspection checklist and its result options. The Checklist getter
 * builds twenty new items in a set order on every read, labelling only the first five A) to E) and
 * leaving the rest with empty labels. VisualInspectionActivity relies on this order: it keeps the
 * first five positions and addresses positions 5 to 19 by constant indexes, relabelling the ones
 * it keeps. Each item calls CreateOptions, so no two items share option objects.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection
{
    /// <summary>
    /// Defines checklist entries and options for visual inspection.
    /// </summary>
    public class InspectionList : IInspectionList, IUniqueExtension
    {
        /// <summary>
        /// All checklist items.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist
        {
            // Nothing is cached: each read returns fresh items and options, so checked states set
            // on one returned list are not seen in the next read.
            get
            {
                // Text keys come from nameof, so each key is the property name as a string, e.g.
                // "InspectPowerCable"; inserting or reordering entries shifts the positions
                // VisualInspectionActivity filters on.
                return new ChecklistItem[]
                       {
                           new ChecklistItem("A)", "InspectPowerCable", nameof(DrabeBexText.InspectPowerCable), CreateOptions()),

                           new ChecklistItem("B)", "InspectPowerSocket", nameof(DrabeBexText.InspectPowerSocket), CreateOptions()),

                           new ChecklistItem("C)", "InspectUsbCable", nameof(DrabeBexText.InspectUsbCable), CreateOptions()),

                           new ChecklistItem("D)", "InspectHousingBase", nameof(DrabeBexText.InspectHousingBase), CreateOptions()),

                           new ChecklistItem("E)", "InspectHousingTower", nameof(DrabeBexText.InspectHousingTower), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectHousingArm", nameof(DrabeBexText.InspectHousingArm), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectRubberFeet", nameof(DrabeBexText.InspectRubberFeet), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectTightScrews", nameof(DrabeBexText.InspectTightScrews), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectPowerButton", nameof(DrabeBexText.InspectPowerButton), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectStatusLed", nameof(DrabeBexText.InspectStatusLed), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectSampleRack", nameof(DrabeBexText.InspectSampleRack), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectSamplingPosition", nameof(DrabeBexText.InspectSamplingPosition), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectPeripheralsWithTubes", nameof(DrabeBexText.InspectPeripheralsWithTubes), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectProtectiveCover", nameof(DrabeBexText.InspectProtectiveCover), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectVialSeal", nameof(DrabeBexText.InspectVialSeal), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectOvenVialCompartment", nameof(DrabeBexText.InspectOvenVialCompartment), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectNeedleUnit", nameof(DrabeBexText.InspectNeedleUnit), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectTitrationHead", nameof(DrabeBexText.InspectTitrationHead), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectDryingUnit", nameof(DrabeBexText.InspectDryingUnit), CreateOptions()),

                           new ChecklistItem(string.Empty, "InspectRinsingStation", nameof(DrabeBexText.InspectRinsingStation), CreateOptions()),
                                };
            }
        }

        /// <summary>
        /// Creates options for each checklist item.
        /// </summary>
        /// <returns>Options for each checklist item.</returns>
        public IChecklistItemOption[] CreateOptions()
        {
            // Five options in display order; "Replaced" counts as Passed just like "Pass", and
            // "NA" maps to ExecutorResult.None. A new array is built on each call, including each
            // read of VisualInspectionActivity.ChecklistOptions.
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed },
                new ChecklistItemOption { Name = "Balance:Replaced", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:ChecklistResultNeedAttention", RelatedResult = ExecutorResult.NeedsAttention },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.None },
            };
        }
    }
}
