/*
 * Provides a cleaning and inspection workflow whose one chapter holds a single mandatory
 * CleaningAndInspectionActivity item. When that item completes, the workflow raises change
 * notifications for CanFinish and HasUnsavedData and then its own Completed event. Initialization
 * does nothing and returns an already completed task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
	public class CleaningAndInspectionWorkflowNoInternalWeight : ObservableObject, ICleaningAndInspectionWorkflow
	{
		private readonly ActivityWorkflowItem _cleaningAndInspectionWorkflowItem;

		public event EventHandler Completed;

		public CleaningAndInspectionWorkflowNoInternalWeight(IActivityFactory activityFactory)
		{
			// Chapters is initialized before this constructor body runs, so adding to it below is
			// valid; the chapter takes its name from the Name property.
			var ciChapter = new Chapter { Name = Name };

			var ciActivityType = typeof(Checklist.CleaningAndInspectionActivity);
			_cleaningAndInspectionWorkflowItem = new ActivityWorkflowItem(activityFactory, ciActivityType, ciChapter)
			{
				IsMandatory = true
			};
			// This subscription links the item's completion to this workflow's change
			// notifications and Completed event.
			_cleaningAndInspectionWorkflowItem.Completed += _inspectionActivity_Completed;
			ciChapter.AddItem(_cleaningAndInspectionWorkflowItem);

			Chapters.Add(ciChapter);
		}

		private void _inspectionActivity_Completed(object sender, EventArgs e)
		{
			RaisePropertyChanged(nameof(CanFinish));
			RaisePropertyChanged(nameof(HasUnsavedData));
			RaiseCompleted();
		}

		public Task InitializeAsync()
		{
			return Task.FromResult(0);
		}

		public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

		public string Name
		{
			get { return Text.CleaningAndInspectionWorkflowTitle; }
		}

		public bool CanFinish
		{
			get
			{
				// NotTested also counts as finishable, so the workflow can end without the item
				// ever being run.
				return _cleaningAndInspectionWorkflowItem.Result == ExecutorResult.Completed ||
					   _cleaningAndInspectionWorkflowItem.Result == ExecutorResult.Skipped ||
					   _cleaningAndInspectionWorkflowItem.Result == ExecutorResult.NotTested;
			}
		}

		public bool CanStartItem(IWorkflowItem item)
		{
			if (item == _cleaningAndInspectionWorkflowItem)
				return true;

			// Any item other than the one created in the constructor throws
			// InvalidOperationException.
			throw new InvalidOperationException();
		}

		private void RaiseCompleted()
		{
			Completed?.Invoke(this, EventArgs.Empty);
		}

		public bool HasUnsavedData
		{
			// True if any item in any chapter reports unsaved data; false when there are no
			// chapters or no items.
			get { return Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData)); }
		}
	}
}
