/*
 * Service data workflow with one chapter that holds a single mandatory service date activity item.
 * The constructor builds the chapter and subscribes to the item's Completed event. When that event
 * fires, the workflow enables finishing only if the item's result is Ok, signals that
 * HasUnsavedData may have changed, and then raises its own Completed. CanStartItem accepts only
 * that item and lets it start again until it has finished with Ok.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Workflow.ServiceData {
    public class ServiceDataWorkflow : ObservableObject, Calralio.Balance.Workflow.ServiceData.IServiceDataWorkflow {

        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;

        #region IWorkflow

        public event EventHandler Completed;

        public String Name => Text.ServiceDataWorkflowTitle;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        #endregion

        #region Constructor

        public ServiceDataWorkflow(IActivityFactory activityFactory) {

            // Service date
            var serviceDateChapter = new Chapter { Name = Name };
            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.Inspection.ServiceDateActivity), serviceDateChapter) { IsMandatory = true };
            serviceDateChapter.AddItem(_serviceDateWorkflowItem);

            Chapters.Add(serviceDateChapter);

            _serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;

        }

        private void ServiceDateActivityCompleted(object sender, EventArgs e) {

            // The workflow may be finished once the service date was entered successfully.
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Ok)
                CanFinish = true;

            // HasUnsavedData has no backing field, so listeners learn of a change only through
            // this notification.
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
                if (value == _canFinish)
                    return;

                _canFinish = value;
                RaisePropertyChanged(nameof(CanFinish));
            }
        }

        public bool CanStartItem(IWorkflowItem item) {
            // Any item other than the service date item throws InvalidOperationException.
            if (item != _serviceDateWorkflowItem)
                throw new InvalidOperationException();

            return _serviceDateWorkflowItem.Result != ExecutorResult.Ok;
        }

        private void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        #endregion

        /// <summary>
        /// Computed on each read: true when any item in any chapter reports unsaved data, and false
        /// when there are no items.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));

    }
}
