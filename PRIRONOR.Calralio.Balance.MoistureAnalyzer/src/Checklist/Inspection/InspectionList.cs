/*
 * Supplies the inspection checklist as fifteen items, each built with its own fresh set of three
 * result options from CreateOptions. The items fall into two runs labelled A) to K) and A) to D),
 * so labels repeat and only the second and third strings tell items apart. The third string is
 * always the second one prefixed with "MoistureAnalyzer:". Every item passes true as its last
 * argument.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Checklist.Inspection
{
	public class InspectionList : IInspectionList, IUniqueExtension
	{
		/// <summary>
		/// Because the property is expression-bodied, each read builds a new array with new item
		/// and option objects, so items taken from one read are never the same instances as those
		/// from another read.
		/// </summary>
		public IEnumerable<IChecklistItem> Checklist =>
			new[]
			{
				new ChecklistItem("A)", "InspectHousing", "MoistureAnalyzer:InspectHousing", CreateOptions(), true), new ChecklistItem("B)", "InspectKeypadAndDisplay", "MoistureAnalyzer:InspectKeypadAndDisplay",
					CreateOptions(), true), new ChecklistItem("C)", "InspectProtectiveCover", "MoistureAnalyzer:InspectProtectiveCover",
					CreateOptions(), true), new ChecklistItem("D)", "InspectDraftShield", "MoistureAnalyzer:InspectDraftShield",
					CreateOptions(), true), new ChecklistItem("E)", "InspectSampleHolder", "MoistureAnalyzer:InspectSampleHolder",
					CreateOptions(), true), new ChecklistItem("F)", "InspectSampleHandler", "MoistureAnalyzer:InspectSampleHandler",
					CreateOptions(), true), new ChecklistItem("G)", "InspectHalogenRadiator", "MoistureAnalyzer:InspectHalogenRadiator",
					CreateOptions(), true), new ChecklistItem("H)", "InspectDryingUnit", "MoistureAnalyzer:InspectDryingUnit",
					CreateOptions(), true), new ChecklistItem("I)", "InspectLevelingFoot", "MoistureAnalyzer:InspectLevelingFoot",
					CreateOptions(), true), new ChecklistItem("J)", "InspectPowerCable", "MoistureAnalyzer:InspectPowerCable",
					CreateOptions(), true), new ChecklistItem("K)", "InspectWearParts", "MoistureAnalyzer:InspectWearParts",
					CreateOptions(), true), new ChecklistItem("A)", "CheckInstrumentForDirt", "MoistureAnalyzer:CheckInstrumentForDirt",
					CreateOptions(), true), new ChecklistItem("B)", "CheckBoardsEtc", "MoistureAnalyzer:CheckBoardsEtc", CreateOptions(), true),
				new ChecklistItem("C)", "CheckBeltWheels", "MoistureAnalyzer:CheckBeltWheels", CreateOptions(), true),
				new ChecklistItem("D)", "CheckAirDuct", "MoistureAnalyzer:CheckAirDuct", CreateOptions(), true)
			};

		/// <summary>
		/// The method is public and builds new options on every call, so no two items share an
		/// option instance.
		/// </summary>
		public IChecklistItemOption[] CreateOptions() =>
			new IChecklistItemOption[]
			{
				new ChecklistItemOption
				{
					// Pass maps to Ok, Fail to Failed, and N/A to Cancelled.
					Name           = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Ok
				},
				new ChecklistItemOption
				{
					Name           = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed
				},
				new ChecklistItemOption
				{
					Name           = "Balance:NA", RelatedResult = ExecutorResult.Cancelled
				}
			};
	}
}
