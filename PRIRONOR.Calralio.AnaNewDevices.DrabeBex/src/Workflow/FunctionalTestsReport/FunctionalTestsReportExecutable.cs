/*
 * Runs the functional test report as a staged workflow. Only the preparation chapter is shown at
 * first, and each completion handler appends the next stage's chapters, takes names off
 * UpcomingChapters and unsubscribes itself. Preparation ending Ok brings in functional tests.
 * Functional tests completing brings in adjustments, tests after adjustment and the report
 * chapter. Either of those two completing closes the functional test chapters. The report ending
 * Ok closes everything and sets CanFinish. InitializeAsync must run before the sub-workflow
 * handlers are attached.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Adjustments;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTests;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTestsReport
{
	public partial class FunctionalTestsReportExecutable : DrabeBexBaseWorkflowExecutable
	{
		private readonly IActivity _functionalTestsActivity;
		public override string Name => DrabeBexText.FunctionalTestTitle;

		protected override TypeOfReport TypeOfReport => TypeOfReport.FunctionalTest;

		public FunctionalTestsReportExecutable(IRecordService recordService, ICore core, IActivityFactory activityFactory, IDrabeBexCommunication drabeBexCommunication, IDsmService dsmService, IArmService armService, ICustomerReportFileHandler customerReportFileHandler, IFunctionalTestsWorkflow functionalTestsWorkflow, IAdjustmentsWorkflow adjustmentsWorkflow, ITestsAfterAdjustmentWorkflow testsAfterAdjustmentWorkflow)
			: base(customerReportFileHandler, recordService)
		{
			if (core == null) throw new ArgumentNullException(nameof(core));
			if (activityFactory == null) throw new ArgumentNullException(nameof(activityFactory));
			if (drabeBexCommunication == null) throw new ArgumentNullException(nameof(drabeBexCommunication));
			if (functionalTestsWorkflow == null) throw new ArgumentNullException(nameof(functionalTestsWorkflow));
			if (adjustmentsWorkflow == null) throw new ArgumentNullException(nameof(adjustmentsWorkflow));
			if (testsAfterAdjustmentWorkflow == null) throw new ArgumentNullException(nameof(testsAfterAdjustmentWorkflow));

			_functionalTestsActivity = new FunctionalTestsReportActivity(this, core, drabeBexCommunication, dsmService, armService);

			Chapters = new ObservableCollection<Chapter>();

			//---------- Preparation chapter
			var preparationChapter = new Chapter { Name = activityFactory.GetActivityDisplayName(typeof(PreparationActivity)) };
			_preparationItem = new ActivityWorkflowItem(activityFactory, typeof(PreparationActivity), preparationChapter) { IsMandatory = true };
			_preparationItem.Completed += _preparationActivity_Completed;
			preparationChapter.AddItem(_preparationItem);
			Chapters.Add(preparationChapter);

			_functionalTestsWorkflow = functionalTestsWorkflow;
			_adjustmentsWorkflow = adjustmentsWorkflow;
			_testsAfterAdjustmentWorkflow = testsAfterAdjustmentWorkflow;

			// Built now, but added to Chapters only when functional tests complete.
			_createReportChapter = new Chapter { Name = activityFactory.GetActivityDisplayName(typeof(CreateReportActivity)) };
			_createReportItem = new ActivityWorkflowItem(activityFactory, typeof(CreateReportActivity), _createReportChapter) { IsMandatory = true };
			_createReportItem.Completed += _createReportActivity_Completed;
			_createReportChapter.AddItem(_createReportItem);

			// Queued in stage order. Each handler removes the front name with RemoveAt(0), so the
			// handlers must fire in this order for the removed names to match the stages.
			UpcomingChapters.Add(_functionalTestsWorkflow.Name);
			UpcomingChapters.Add(_adjustmentsWorkflow.Name);
			UpcomingChapters.Add(_testsAfterAdjustmentWorkflow.Name);
			UpcomingChapters.Add(_createReportItem.Name);
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
			// Attached here after base initialization, while the preparation and report handlers
			// are attached in the constructor.
			_functionalTestsWorkflow.Completed += _functionalTestsWorkflow_Completed;
			_adjustmentsWorkflow.Completed += Workflow_Completed;
			_testsAfterAdjustmentWorkflow.Completed += Workflow_Completed;
		}

		private void _preparationActivity_Completed(object sender, EventArgs e)
		{
			// Any other result keeps the handler attached, so a later Ok run of the preparation
			// still advances the workflow.
			if (_preparationItem.Result == ExecutorResult.Ok)
			{
				// The chapter is matched by name against the item; First throws if no chapter
				// matches.
				Chapters.First(x => x?.Name == _preparationItem.Name).IsOpen = false;   // Close current chapter
				ActiveSubWorkflows.Add(_functionalTestsWorkflow);
				UpcomingChapters.RemoveAt(0);
				foreach (var chapterItem in _functionalTestsWorkflow.Chapters)
				{
					Chapters.Add(chapterItem);
				}
				_preparationItem.Completed -= _preparationActivity_Completed;
			}
		}

		private void _functionalTestsWorkflow_Completed(object sender, EventArgs e)
		{
			ActiveSubWorkflows.Add(_adjustmentsWorkflow);
			// Together with the one in the preparation handler, the three RemoveAt(0) calls here
			// take off the next three queued names, one per stage added.
			UpcomingChapters.RemoveAt(0);
			foreach (var chapterItem in _adjustmentsWorkflow.Chapters)
			{
				Chapters.Add(chapterItem);
			}

			ActiveSubWorkflows.Add(_testsAfterAdjustmentWorkflow);
			UpcomingChapters.RemoveAt(0);
			foreach (var chapterItem in _testsAfterAdjustmentWorkflow.Chapters)
			{
				Chapters.Add(chapterItem);
			}
			UpcomingChapters.RemoveAt(0);

			// The report chapter comes last, after both sub-workflows' chapters.
			Chapters.Add(_createReportChapter);
			_functionalTestsWorkflow.Completed -= _functionalTestsWorkflow_Completed;
		}


		private void Workflow_Completed(object sender, EventArgs e)
		{
			// Runs for whichever of the two later sub-workflows completes first, then detaches
			// from both, so this happens once.
			CloseChaptersForWorkflow(_functionalTestsWorkflow);
			ActiveSubWorkflows.Remove(_functionalTestsWorkflow);
			_adjustmentsWorkflow.Completed -= Workflow_Completed;
			_testsAfterAdjustmentWorkflow.Completed -= Workflow_Completed;
		}


		private void _createReportActivity_Completed(object sender, EventArgs e)
		{
			if (_createReportItem.Result == ExecutorResult.Ok)
			{
				// On Ok, closes the chapters of all three sub-workflows, removes them from
				// ActiveSubWorkflows, unsubscribes and sets CanFinish. Any other result leaves
				// everything open and the handler attached.
				Chapters.First(x => x?.Name == _createReportItem.Name).IsOpen = false;   // Close current chapter
				CloseChaptersForWorkflow(_functionalTestsWorkflow);
				ActiveSubWorkflows.Remove(_functionalTestsWorkflow);
				CloseChaptersForWorkflow(_adjustmentsWorkflow);
				ActiveSubWorkflows.Remove(_adjustmentsWorkflow);
				CloseChaptersForWorkflow(_testsAfterAdjustmentWorkflow);
				ActiveSubWorkflows.Remove(_testsAfterAdjustmentWorkflow);

				_createReportItem.Completed -= _createReportActivity_Completed;
				CanFinish = true;
			}
		}
	}
}
