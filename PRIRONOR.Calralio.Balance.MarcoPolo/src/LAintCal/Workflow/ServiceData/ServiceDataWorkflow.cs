/*
 * Service data workflow built from a single chapter whose one item is the mandatory service date
 * activity. Completion of that item drives the whole workflow: an Ok result enables CanFinish,
 * HasUnsavedData is re-announced, and the workflow raises Completed whatever the result.
 * CanStartItem only answers for that item, allowing a restart until an Ok result is recorded.
 * InitializeAsync has nothing to prepare and returns an already completed task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal.Workflow.ServiceData {
    public class ServiceDataWorkflow : ObservableObject, IServiceDataWorkflow, Calralio.Balance.Workflow.ServiceData.IServiceDataWorkflow {

        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;

        #region IWorkflow

        public event EventHandler Completed;

        public String Name => Text.ServiceDataWorkflowTitle;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        #endregion

        #region Constructor

        public ServiceDataWorkflow(IActivityFactory activityFactory) {

            // Service date
            var chapter = new Chapter { Name = Name };
            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.Inspection.ServiceDateActivity), chapter) { IsMandatory = true };
            chapter.AddItem(_serviceDateWorkflowItem);

            Chapters.Add(chapter);

            _serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;

        }

        private void ServiceDateActivityCompleted(object sender, EventArgs e) {

            // If the activity result is Ok, it is safe to finish the workflow.
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Ok)
                CanFinish = true;

            RaisePropertyChanged(nameof(HasUnsavedData));

            RaiseCompleted();

        }

        public Task InitializeAsync() => Task.FromResult(0);

        private bool _canFinish;
        public bool CanFinish {
            get {
                return _canFinish;
            }
            set {
                // Equal values raise no PropertyChanged, so repeated Ok completions notify only
                // once.
                if (value != _canFinish) {
                    _canFinish = value;
                    RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }

        /// <summary>
        /// Returns false once the item has an Ok result; a failed or missing result lets it run
        /// again.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item) {
            if (item == _serviceDateWorkflowItem) {
                return _serviceDateWorkflowItem.Result != ExecutorResult.Ok;
            }

            // Reached only for items that are not the service date item.
            throw new InvalidOperationException();
        }

        private void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        #endregion

        /// <summary>
        /// Evaluated on each read over every item of every chapter, so it is false only when no
        /// item reports unsaved data.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));

    }
}
