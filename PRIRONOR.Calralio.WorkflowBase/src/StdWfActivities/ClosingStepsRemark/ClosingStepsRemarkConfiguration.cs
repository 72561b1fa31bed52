/*
 * Holds the settings ClosingStepsRemarkActivity reads: display texts, a media document reference,
 * the instruction to show, the checklist items and options, and a disconnect flag. All are public
 * fields, so callers may replace any of them after construction. The constructor registers the
 * WorkflowBase text resources and then applies the defaults through resetToDefault.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingStepsRemark
{
    public class ClosingStepsRemarkConfiguration
    {
        public String Name;
        public String MediaInstructionTitle;
        public String MediaDocumentNumber;
        public String InstructionsTitle;

        public Instruction ClosingStepsInstruction;

        /// <summary>
        /// Exposed by the activity as its Checklist.
        /// </summary>
        public ChecklistItem[] Items;
        public IEnumerable<IChecklistItemOption> ChecklistOptions;
        public Boolean diconnectDeviceWhenStartActivity;

        public ClosingStepsRemarkConfiguration()
        {
            // The checklist items name their texts under this prefix.
            Localization.LocalizationManager.RegisterResourceManager(WorkflowBaseText.ResourceManager, "WorkflowBase");
            resetToDefault();
        }

        /// <summary>
        /// Restores every field: the media title and document number are cleared, and a new
        /// Instruction and new ChecklistItem instances A to E, each without options, are created,
        /// so nothing from earlier items or instructions survives a reset.
        /// </summary>
        public void resetToDefault()
        {
            this.Name = WorkflowBaseText.ClosingSteps;
            this.InstructionsTitle = WorkflowBaseText.InstructionsTitle;
            this.MediaInstructionTitle = "";
            this.MediaDocumentNumber = "";
            this.ClosingStepsInstruction = new Instruction(
                WorkflowBaseText.ClosingStepsInstruction,
                WorkflowBaseText.ClickFinishInstruction);

            this.Items = new ChecklistItem[]
            {
                new ChecklistItem("A", "AllItemsAreInPlaceAndTestEquipmentIsRemoved", "WorkflowBase:AllItemsAreInPlaceAndTestEquipmentIsRemoved", new IChecklistItemOption[0], true),
                new ChecklistItem("B", "MakeSureDeviceIsCleanAndReadyToUse", "WorkflowBase:MakeSureDeviceIsCleanAndReadyToUse", new IChecklistItemOption[0], true),
                new ChecklistItem("C", "MakeSureWorkEnvironmentIsClean", "WorkflowBase:MakeSureWorkEnvironmentIsClean", new IChecklistItemOption[0], true),
                new ChecklistItem("D", "InformCustomerAboutAnyDeviations", "WorkflowBase:InformCustomerAboutAnyDeviations", new IChecklistItemOption[0], true),
                new ChecklistItem("E", "CompletePrintServiceReport", "WorkflowBase:CompletePrintServiceReport", new IChecklistItemOption[0], true),
            };
            this.ChecklistOptions = new IChecklistItemOption[0];
            this.diconnectDeviceWhenStartActivity = false;
        }
    }
}
