/*
 * Runs a cleaning checklist of nine steps, A to I, each answered Done (Completed) or N/A
 * (Skipped). OnReset rebuilds the items before the base reset, so earlier answers are dropped.
 * Cancelling marks the result Cancelled before the base cancel runs. Finish moves the state to
 * ReadyToFinish first. For the customer report, each item becomes a row holding its text and the
 * name of its checked option, in one table whose ID is ListId.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.Cleaning
{
	public class CleaningActivity : WorkflowChecklistBaseActivity
	{
		private ChecklistItem[] _items;

		public override string Name => CommonBaseClassesText.CleaningTitle;
		/// <summary>
		/// The enum name doubles as the list ID and as the ID of the report table.
		/// </summary>
		protected override string ListId => OsmanthusTest.Cleaning.ToString();

		public CleaningActivity(IRecordService recordService)
			: base(ChecklistActivityState.EditChecklist, recordService)
		{
		}

		public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

		/// <summary>
		/// A fresh set of options is built on every call, so each item owns its own options and
		/// checking one item's option does not mark another's.
		/// </summary>
		private static IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
		{
			new ChecklistItemOption() {Name = Balance.Properties.Text.ChecklistResultDone, RelatedResult = ExecutorResult.Completed},
			new ChecklistItemOption() {Name = Balance.Properties.Text.NA, RelatedResult = ExecutorResult.Skipped},
		};


		protected override void OnReset()
		{
			// A new array on every reset, so no answers from a previous run remain.
			_items = new[]
			{
				new ChecklistItem("A", nameof(CommonBaseClassesText.SwitchOffTheInstrument), CommonBaseClassesText.SwitchOffTheInstrument, CreateOptions(), true),
				new ChecklistItem("B", nameof(CommonBaseClassesText.CleanExternalPowerSupplyAdapter), CommonBaseClassesText.CleanExternalPowerSupplyAdapter, CreateOptions(), true),
				new ChecklistItem("C", nameof(CommonBaseClassesText.CleanHousingLidAndBackCover), CommonBaseClassesText.CleanHousingLidAndBackCover, CreateOptions(), true),
				new ChecklistItem("D", nameof(CommonBaseClassesText.CleanDisplay), CommonBaseClassesText.CleanDisplay, CreateOptions(), true),
				new ChecklistItem("E", nameof(CommonBaseClassesText.CleanStorageCompartment), CommonBaseClassesText.CleanStorageCompartment, CreateOptions(), true),
				new ChecklistItem("F", nameof(CommonBaseClassesText.CleanAnalysisCompartment), CommonBaseClassesText.CleanAnalysisCompartment, CreateOptions(), true),
				new ChecklistItem("G", nameof(CommonBaseClassesText.CleanCuvetteCarousels), CommonBaseClassesText.CleanCuvetteCarousels, CreateOptions(), true),
				new ChecklistItem("H", nameof(CommonBaseClassesText.CleanFanCover), CommonBaseClassesText.CleanFanCover, CreateOptions(), true),
				new ChecklistItem("I", nameof(CommonBaseClassesText.SwitchOnInstrument), CommonBaseClassesText.SwitchOnInstrument, CreateOptions(), true)
		};

			base.OnReset();
		}

		public override IEnumerable<IChecklistItem> Checklist => _items;

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			await base.OnActivateAsync(cancellationToken);
		}

		protected override void AppendRemarks(FormattedResult formattedResult)
		{
			formattedResult.AppendParameter(new Parameter()
			{
				Key = Balance.Properties.Text.RemarksTitle,
				Value = Remark
			});
		}

		protected override async Task OnCancelAsync()
		{
			// Result is set before the base cancel runs.
			Result = ExecutorResult.Cancelled;
			await base.OnCancelAsync();
		}

		public override async Task Finish()
		{
			// The base finish takes the checklist only from ReadyToFinish.
			State = ChecklistActivityState.ReadyToFinish;
			await base.Finish();
		}

		protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
		{
			List<ICustomerReportItem> returnValue = new List<ICustomerReportItem>();
			ICustomerReportItem checklistResults =
				TableBuilder.createTable(ListId, Name, OsmanthusText.CleaningTask, OsmanthusText.Result);

			// Items with no options are left out of the table. For the others one option must be
			// checked by the time the report is built, or First throws InvalidOperationException.
			foreach (IChecklistItem checklistItem in Checklist)
			{
				if (checklistItem.Options.Any())
					TableBuilder.addDataRowToTable((Table) checklistResults, "", "", checklistItem.Text, checklistItem.Options.First(option => option.IsChecked).Name);
			}
			returnValue.Add(checklistResults);
			return returnValue;
		}
	}
}
