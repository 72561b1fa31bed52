/*
 * Two-step service data workflow in one chapter: the service provider item must pass before the
 * service date item can start. Each item's completion raises Completed, and only a passed date
 * item enables finishing. Unsaved data is gathered from every item through IDataProducer.
 */
using System;
using PRIRONOR.Calralio.Workflow;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.Workflow.ServiceData
{
    public class ServiceDataWorkflow : ObservableObject, IServiceDataWorkflow
    {
        private readonly ActivityWorkflowItem _serviceProviderWorkflowItem;
        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;
        private bool _canFinish;
        public event EventHandler Completed;

        public string Name => Properties.Text.ServiceDataWorkflowTitle;

        public ObservableCollection<Chapter> Chapters { get;  } = new ObservableCollection<Chapter>();

        /// <summary>
        /// Both items are mandatory and added to the same chapter, provider first, so the chapter
        /// lists them in entry order.
        /// </summary>
        public ServiceDataWorkflow(IActivityFactory activityFactory)
        {
            var chapter = new Chapter {Name = Name};
            _serviceProviderWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(Inspection.ServiceProviderActivity), chapter) {IsMandatory = true};
            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(Inspection.ServiceDateActivity), chapter) {IsMandatory = true};
            chapter.AddItem(_serviceProviderWorkflowItem);
            chapter.AddItem(_serviceDateWorkflowItem);
            Chapters.Add(chapter);
            _serviceProviderWorkflowItem.Completed += ServiceProviderActivityCompleted;
            _serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;
        }

        private void ServiceProviderActivityCompleted(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        /// <summary>
        /// CanFinish is only ever set to true here and never reset, so a later failed date run
        /// keeps it enabled.
        /// </summary>
        private void ServiceDateActivityCompleted(object sender, EventArgs e)
        {
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Pass)
            {
                CanFinish = true;
            }

            // HasUnsavedData change is announced only after the date item completes, not after the
            // provider item.
            RaisePropertyChanged(nameof(HasUnsavedData));

            RaiseCompleted();
        }

        /// <summary>
        /// Nothing to load, so an already completed task is returned.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        public bool CanFinish
        {
            get { return _canFinish; }
            // Notifies only on a real change, so setting the same value twice raises no event.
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
        /// Example: before the provider passes, only the provider item can start; after it passes,
        /// only the date item can.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _serviceProviderWorkflowItem)
            {
                // Service Provider info should be entered first
                return !(_serviceProviderWorkflowItem.Result == ExecutorResult.Pass);
            }

            if (item == _serviceDateWorkflowItem)
            {
                // Service Date should be entered after Service Provider info is entered
                return _serviceProviderWorkflowItem.Result == ExecutorResult.Pass;
            }

            // Any item not owned by this workflow is rejected.
            throw new InvalidOperationException();
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every item must implement IDataProducer, or the cast throws.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => ((IDataProducer)item).HasUnsavedData));
    }
}
