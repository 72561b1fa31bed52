/*
 * Runs the mechanics test again after the adjustments, as a sub-workflow with one chapter holding
 * one mandatory activity item. When that item completes, the workflow sets CanFinish, makes
 * bindings re-read HasUnsavedData and raises its own Completed event. Reloading from stored
 * results replaces the live chapter with a certificate chapter that shows the stored outcome of
 * the test instead of running it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment.Automechanics;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment
{
    /// <summary>
    /// The tests repeated after the adjustments: the mechanics test. The sub-workflow is complete
    /// once the test has finished.
    /// </summary>
    public class TestsAfterAdjustmentWorkflow : ObservableObject, ITestsAfterAdjustmentWorkflow
    {
        /// <summary>
        /// Kept for the reload path, which builds a new item after construction.
        /// </summary>
        private readonly IActivityFactory _activityFactory;
        private bool _canFinish;

        public TestsAfterAdjustmentWorkflow(IActivityFactory activityFactory)
        {
            _activityFactory = activityFactory;
            var chapter = new DrabeBexChapter { Name = Name };
            var item = new ActivityWorkflowItem(activityFactory, typeof(AutoMechanicsTestAfterAdjustmentActivity), chapter) { IsMandatory = true };
            // CanFinish is set only in this handler, so the workflow can finish only after the
            // live item has completed. A reloaded certificate chapter never sets it.
            item.Completed += (sender, e) =>
            {
                CanFinish = true;
                // HasUnsavedData is computed from the items and raises nothing of its own, so this
                // raise makes bindings read it again once the test is done.
                RaisePropertyChanged(nameof(HasUnsavedData));
                Completed?.Invoke(this, EventArgs.Empty);
            };
            chapter.AddItem(item);
            Chapters.Add(chapter);
        }

        public string Name => DrabeBexText.MechanicsTestsAfterAdjustmentTitle;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public bool CanFinish
        {
            get => _canFinish;
            private set
            {
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }

        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));

        public event EventHandler Completed;

        /// <summary>
        /// A fresh run needs no loading, because the constructor has already built the chapter.
        /// </summary>
        public Task InitializeAsync() => Task.FromResult(0);

        /// <summary>
        /// A reloaded report shows the stored result of the test without offering to run it again.
        /// </summary>
        public Task InitializeAsync(Dictionary<object, ExecutorResult> result)
        {
            if (result == null)
            {
                // With no stored results, the live chapter built by the constructor stays in
                // place.
                return InitializeAsync();
            }
            var chapter = new DrabeBexChapter { IsFilteredList = false, Name = Name };
            // If there is no entry for the mechanics test, the item shows NotDone instead of
            // failing.
            chapter.AddItem(new CertificateActivityWorkflowItem(_activityFactory, typeof(AutoMechanicsTestAfterAdjustmentActivity), chapter,
                result.TryGetValue(CustomerReportXmlGenerators.DrabeBexActivity.MechanicalTestsAfterAdjustment, out var stored) ? stored : ExecutorResult.NotDone));
            // Clearing the chapters also drops the live item and its Completed handler.
            Chapters.Clear();
            Chapters.Add(chapter);
            return Task.FromResult(0);
        }

        public bool CanStartItem(IWorkflowItem item)
        {
            // Only items of the current chapters may start, so after a reload the old live item is
            // refused. Contains compares items with their Equals.
            return Chapters.Any(chapter => chapter.Items.Contains(item));
        }
    }
}
