using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Activity;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    /// <summary>
    /// A class that implements the ServiceDataWorkflow
    /// </summary>
    public class ServiceDataWorkflow : ObservableObject, PRIRONOR.Calralio.Balance.Workflow.ServiceData.IServiceDataWorkflow
    {
        /// <summary>
        /// The only item of this workflow; CanStartItem accepts no other.
        /// </summary>
        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;
        private bool _canFinish;

        /// <summary>
        /// Occurs when the workflow is completed.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name of the workflow.
        /// </value>
        public string Name => Text.ServiceDataWorkflowTitle;

        /// <summary>
        /// Gets the chapters.
        /// </summary>
        /// <value>
        /// The chapters.
        /// </value>
        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDataWorkflow" /> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        public ServiceDataWorkflow(IActivityFactory activityFactory)
        {
            var chapter = new Chapter { Name = Name };
            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceDateActivity), chapter) { IsMandatory = true };
            chapter.AddItem(_serviceDateWorkflowItem);
            Chapters.Add(chapter);
            _serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;
        }

        /// <summary>
        /// An event handler that raised when the service date activity is completed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        private void ServiceDateActivityCompleted(object sender, EventArgs e)
        {
            // Only success enables finishing; a failed attempt still raises Completed so the
            // parent can react.
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Succeeded)
            {
                CanFinish = true;
            }
            // Raised by name because HasUnsavedData is computed from the items and has no setter
            // to notify.
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns>The task</returns>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can finish.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can finish; otherwise, <c>false</c>.
        /// </value>
        public bool CanFinish
        {
            get { return _canFinish; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises no event.
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged("CanFinish");
                }
            }
        }

        /// <summary>
        /// Test whether the workflow item can be started in the workflow
        /// </summary>
        /// <param name="item">The item to start in the workflow</param>
        /// <returns><code>true</code> if the item can be started, else false</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _serviceDateWorkflowItem)
            {
                // A service date may be retried until it succeeds; after that it cannot be started
                // again.
                return _serviceDateWorkflowItem.Result != ExecutorResult.Succeeded;
            }

            // Any item not owned by this workflow is rejected outright.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Raises the completed.
        /// </summary>
        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has unsaved data.
        /// </summary>
        public bool HasUnsavedData
        {
            get
            {
                // False when there are no chapters or items.
                return Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
            }
        }
    }

}
