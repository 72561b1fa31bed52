/*
 * Supplies the preparation step's defaults: localized titles, one instruction, a fixed media
 * document number, and four checklist items A to D with no options. The constructor registers the
 * WorkflowBase resource manager and then applies resetToDefault. The fields are public, so callers
 * can replace them afterwards.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;


namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation
{
	/// <summary>
	/// Changeable configuration of the preparation activity
	/// </summary>
	public class PreparationConfiguration
	{
		public string Name;
		public string MediaInstructionTitle;
		public string MediaDocumentNumber;
		public string InstructionsTitle;
		public Instruction PreparationInstruction;
		public ChecklistItem[] Items;
		public IEnumerable<IChecklistItemOption> ChecklistOptions;

		/// <summary>
		/// Construct configuration
		/// </summary>
		public PreparationConfiguration()
		{
			// The checklist items name their texts under this prefix.
			Localization.LocalizationManager.RegisterResourceManager(WorkflowBaseText.ResourceManager, "WorkflowBase");
			resetToDefault();
		}

		/// <summary>
		/// Reset configuration to default 
		/// </summary>
		public void resetToDefault()
		{
			Name = WorkflowBaseText.PreparationTitle;
			InstructionsTitle = WorkflowBaseText.InstructionsTitle;
			MediaInstructionTitle = WorkflowBaseText.ViewMaintenanceSopDocument;
			// This is a literal key, not a resource text; the view model passes it to the media
			// manager to check for the document and to open it.
			MediaDocumentNumber = "ServiceManualDocumentNumber";

			PreparationInstruction =
				new Instruction(WorkflowBaseText.PreparationInstruction, WorkflowBaseText.ClickFinishInstruction);

			// Each item passes an id, a name, a "WorkflowBase:"-prefixed text key, an empty option
			// array and true. A new array is built on every reset, so references to the previous
			// array stay unchanged.
			Items = new[]
			{
				new ChecklistItem("A", "TalkToCustomerIfThereAreProblems",
					"WorkflowBase:TalkToCustomerIfThereAreProblems", new IChecklistItemOption[0], true),
				new ChecklistItem("B", "InformCustomerAboutTheWOrk", "WorkflowBase:InformCustomerAboutTheWork",
					new IChecklistItemOption[0], true),
				new ChecklistItem(
					"C", "PrepareWearAndSpareParts", "WorkflowBase:PrepareWearAndSpareParts",
					new IChecklistItemOption[0], true),
				new ChecklistItem("D", "MakeSureServiceToolsArePrepared", "WorkflowBase:MakeSureServiceToolsArePrepared",
					new IChecklistItemOption[0], true)
			};
			ChecklistOptions = new IChecklistItemOption[] {};
		}
	}
}
