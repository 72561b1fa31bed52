/*
 * Builds the single adjustments chapter of activity items, leaving out each optional adjustment
 * whose title is on the device's exclusion list; the tower adjustment is always kept. Any one item
 * that finishes with an accepted result makes the whole workflow finishable and raises Completed.
 * InitializeAsync(result) later swaps that chapter for certificate items that show stored results,
 * and it uses _activeList to rebuild exactly the activities that were added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.Tower;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using DrabeBexText = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties.DrabeBexText;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Adjustments
{
    public class AdjustmentsWorkflow : ObservableObject, IAdjustmentsWorkflow
    {
	    private readonly IActivityFactory _activityFactory;

		// Stores Actitvities which are active in current workflow
		private readonly Dictionary<DrabeBexActivity, Type> _activeList;

		public string Name => Text.Adjustments;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public AdjustmentsWorkflow(IActivityFactory activityFactory, ICore core)
        {
	        _activityFactory = activityFactory;
	        _activeList = new Dictionary<DrabeBexActivity, Type>();

	        // An optional activity is skipped when Find returns its own title, meaning the title
	        // is on this list. When the title is missing, Find returns null, which differs from
	        // the title, so the activity is added.
	        List<string> deviceInfoExclusionList = core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

	        DrabeBexChapter chapter = new DrabeBexChapter() { Name = Name };
	        ActivityWorkflowItem item;
			// Add all Activities
			if (deviceInfoExclusionList.Find(x => x.Equals(DrabeBexText.ArmRackAdjustmentTitle)) !=  DrabeBexText.ArmRackAdjustmentTitle)
			{
				// Each added item gets ActivityCompleted and a matching _activeList entry, and the
				// rebuild in InitializeAsync(result) relies on both.
				item = new ActivityWorkflowItem(activityFactory, typeof(ArmRackAdjustmentActivity), chapter);
				item.Completed += ActivityCompleted;
				chapter.AddItem(item);
				_activeList.Add(DrabeBexActivity.ArmRackAdjustment, typeof(ArmRackAdjustmentActivity));
			}

			// do not hide (needed due to possible arm reset)
			item = new ActivityWorkflowItem(activityFactory, typeof(TowerAdjustmentActivity), chapter);
	        item.Completed += ActivityCompleted;
			chapter.AddItem(item);
			_activeList.Add(DrabeBexActivity.TowerAdjustment, typeof(TowerAdjustmentActivity));

			if (deviceInfoExclusionList.Find(x => x.Equals(DrabeBexText.RotationPositionAdjustmentTitle)) != DrabeBexText.RotationPositionAdjustmentTitle)
			{
				item = new ActivityWorkflowItem(activityFactory, typeof(RotationPositionAdjustmentActivity), chapter);
				item.Completed += ActivityCompleted;
				chapter.AddItem(item);
				_activeList.Add(DrabeBexActivity.RotationPositionAdjustment, typeof(RotationPositionAdjustmentActivity));
			}

			if (deviceInfoExclusionList.Find(x => x.Equals(DrabeBexText.RinsingStationAdjustmentTitle)) != DrabeBexText.RinsingStationAdjustmentTitle)
			{
				item = new ActivityWorkflowItem(activityFactory, typeof(RinsingStationAdjustmentActivity), chapter);
				item.Completed += ActivityCompleted;
				chapter.AddItem(item);
				_activeList.Add(DrabeBexActivity.RinsingStationAdjustment, typeof(RinsingStationAdjustmentActivity));
			}


			Chapters.Add(chapter);
        }

        private void ActivityCompleted(object sender, EventArgs e)
        {
	        // One item ending Ok, NotApplicable or NotNeedet is enough, and the other items'
	        // results are not consulted; any other result changes nothing.
	        if (((ActivityWorkflowItem)sender).Result == ExecutorResult.Ok || ((ActivityWorkflowItem)sender).Result == ExecutorResult.NotApplicable || ((ActivityWorkflowItem)sender).Result == ExecutorResult.NotNeedet)
	        {
		        CanFinish = true;
					RaisePropertyChanged(nameof(HasUnsavedData));
		        RaiseCompleted();
			}
        }

        public Task InitializeAsync() => Task.FromResult(0);

        /// <summary>
        /// A null result keeps the current chapters and returns a finished task.
        /// </summary>
        public Task InitializeAsync(Dictionary<object, ExecutorResult> result)
        {
			if (result == null)
			{
				return InitializeAsync();
			}

	        DrabeBexChapter chapter = new DrabeBexChapter() { IsFilteredList = false, Name = Name };
	        // set "finished icon" if specific document is available - do not provide an option to create those doc
	        foreach (var entry in _activeList)
	        {
		        // A key missing from result shows as NotDone. For example, with
		        // {ArmRackAdjustment: Ok} the arm rack item shows Ok and the tower item shows
		        // NotDone. This code attaches no Completed handler to these items.
		        chapter.AddItem(GetWorkflowItem(entry.Value, chapter, false, result.ContainsKey(entry.Key) ? result[entry.Key] : ExecutorResult.NotDone));
	        }

	        // Clearing first drops the constructor's chapter, so HasUnsavedData and CanStartItem
	        // then see only the rebuilt items.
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
        /// Any item in the current chapters may start, in any order; an item outside them throws
        /// InvalidOperationException.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
	        if (!Chapters.Any(chapter => chapter.Items.Contains(item)))
	        {
		        throw new InvalidOperationException();
	        }
					return true;
		}

		public event EventHandler Completed;

		private void RaiseCompleted()
		{
			Completed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Computed on each read with no backing field, so ActivityCompleted has to raise its
		/// change notification explicitly.
		/// </summary>
		public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
	}
}
