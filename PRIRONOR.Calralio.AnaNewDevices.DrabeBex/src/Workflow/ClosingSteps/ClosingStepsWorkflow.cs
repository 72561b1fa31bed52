/*
 * Builds one closing-steps chapter with a mandatory service date item followed by GSST reference
 * and recommendations items. CanStartItem keeps the last two locked until the service date ends Ok
 * or NotApplicable. Only the service date item's completion is observed: it makes the workflow
 * finishable and raises Completed. InitializeAsync(result) replaces the chapter with certificate
 * items that show stored results for all three activities.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.GsstReference;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.ClosingSteps
{
	public class ClosingStepsWorkflow : ObservableObject, IClosingStepsWorkflow
	{
		public event EventHandler Completed;

		private readonly IActivityFactory _activityFactory;

		// Stores Actitvities which are active in current workflow
		private readonly Dictionary<DrabeBexActivity, Type> _activeList;

		/// <summary>
		/// These fields keep pointing at the constructor's items, even after
		/// InitializeAsync(result) has replaced the chapter.
		/// </summary>
		private readonly ActivityWorkflowItem _serviceDateWorkflowItem;
		private readonly ActivityWorkflowItem _gsstReferenceWorkflowItem;
		private readonly ActivityWorkflowItem _recommendationsWorkflowItem;

		public string Name => DrabeBexText.ClosingStepsTitle;

		public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

		public ClosingStepsWorkflow(IActivityFactory activityFactory)
		{
			_activityFactory = activityFactory;
			_activeList = new Dictionary<DrabeBexActivity, Type>
			{
				{DrabeBexActivity.NextServiceDate, typeof(ServiceDateActivity)},
				{DrabeBexActivity.GsstReference, typeof(GsstReferenceActivity)},
				{DrabeBexActivity.Recommendations, typeof(RecommendationsActivity)},
			};

			DrabeBexChapter chapter = new DrabeBexChapter() { Name = Name };

			_serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceDateActivity), chapter) { IsMandatory = true };
			// Only the service date item gets a handler, so the other two finishing never affect
			// CanFinish.
			_serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;

			chapter.AddItem(_serviceDateWorkflowItem);

			_gsstReferenceWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(GsstReferenceActivity), chapter);
			chapter.AddItem(_gsstReferenceWorkflowItem);

			_recommendationsWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(RecommendationsActivity), chapter);
			chapter.AddItem(_recommendationsWorkflowItem);

			Chapters.Add(chapter);
		}

		private void ServiceDateActivityCompleted(object sender, EventArgs e)
		{
			// Unlike the adjustments workflow, NotNeedet is not accepted here; any other result
			// leaves CanFinish and Completed untouched.
			if (_serviceDateWorkflowItem.Result == ExecutorResult.Ok || _serviceDateWorkflowItem.Result == ExecutorResult.NotApplicable)
			{
				CanFinish = true;
				RaisePropertyChanged(nameof(HasUnsavedData));
				RaiseCompleted();
			}
		}

		public Task InitializeAsync() => Task.FromResult(0);

		public Task InitializeAsync(Dictionary<object, ExecutorResult> result)
		{
			if (result == null)
			{
				return InitializeAsync();
			}

			DrabeBexChapter chapter = new DrabeBexChapter() { IsFilteredList = false, Name = Name };

			foreach (var entry in _activeList)
			{
				// A key missing from result shows as NotDone. For example, {NextServiceDate: Ok}
				// gives Ok for the service date and NotDone for the other two.
				chapter.AddItem(GetWorkflowItem(entry.Value, chapter, false, result.ContainsKey(entry.Key) ? result[entry.Key] : ExecutorResult.NotDone));
			}

			// Replacing the chapter removes the constructor's items from Chapters, so
			// HasUnsavedData no longer counts them.
			Chapters.Clear();
			Chapters.Add(chapter);
			return Task.FromResult(0);
		}

		private IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
		{
			return new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult)
			{
				IsMandatory = isMandatory,
			};
		}

		private bool _canFinish;
		/// <summary>
		/// Set only by ServiceDateActivityCompleted in this class; PropertyChanged is raised only
		/// on a real change.
		/// </summary>
		public bool CanFinish
		{
			get => _canFinish;
			set
			{
				if (value != _canFinish)
				{
					_canFinish = value;
					RaisePropertyChanged(nameof(CanFinish));
				}
			}
		}

		/// <summary>
		/// The items rebuilt by InitializeAsync(result) can be started; any other item than the three
		/// held in the fields throws.
		/// </summary>
		public bool CanStartItem(IWorkflowItem item)
		{
			// Enables only following items if the service date is done or skipped
			if (item == _serviceDateWorkflowItem) return true;
			// While the service date is still NotDone this returns false, so GSST reference stays
			// locked; an Ok or NotApplicable result unlocks it.
			if (item == _gsstReferenceWorkflowItem) return _serviceDateWorkflowItem.Result == ExecutorResult.Ok || _serviceDateWorkflowItem.Result == ExecutorResult.NotApplicable;
			if (item == _recommendationsWorkflowItem) return _serviceDateWorkflowItem.Result == ExecutorResult.Ok || _serviceDateWorkflowItem.Result == ExecutorResult.NotApplicable;
			if (Chapters.Any(chapter => chapter.Items.Contains(item))) return true;

			// Should not happen
			throw new InvalidOperationException();
		}

		private void RaiseCompleted()
		{
			Completed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Computed on each read, so ServiceDateActivityCompleted raises its change notification by
		/// hand.
		/// </summary>
		public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
	}
}
