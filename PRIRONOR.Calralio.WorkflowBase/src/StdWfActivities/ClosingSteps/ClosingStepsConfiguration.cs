/*
 * Holds the default closing-steps setup as public fields that ClosingStepsActivity reads: a
 * localized name, five checklist items and an empty option list. Construction registers the
 * WorkflowBase text resources and then applies the defaults, and resetToDefault can be called
 * again to restore them.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingStepsRemark;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingSteps
{
    public class ClosingStepsConfiguration
    {
        public String Name;
		public IEnumerable<IChecklistItem> Items;
		public IEnumerable<IChecklistItemOption> ChecklistOptions;
		public Boolean diconnectDeviceWhenStartActivity;

		public ClosingStepsConfiguration()
		{
			// The checklist items name their texts under this prefix.
			Localization.LocalizationManager.RegisterResourceManager(WorkflowBaseText.ResourceManager, "WorkflowBase");
			resetToDefault();
		}

		/// <summary>
		/// Each call builds new ChecklistItem instances for identifiers A to E, each with no
		/// options, so anything held in the earlier items is dropped;
		/// diconnectDeviceWhenStartActivity goes back to false.
		/// </summary>
		public void resetToDefault()
		{
			this.Name = WorkflowBaseText.ClosingSteps;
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
