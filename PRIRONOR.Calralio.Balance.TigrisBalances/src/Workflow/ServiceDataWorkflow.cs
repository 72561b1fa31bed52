/*
 * Runs a two-step, single-chapter workflow that records the service technician and then the
 * service date, both mandatory. CanStartItem enforces that order, and each step's Completed event
 * is forwarded as the workflow's own Completed event. A passing date step sets CanFinish and
 * refreshes HasUnsavedData.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Workflow;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class ServiceDataWorkflow : ObservableObject, IServiceDataWorkflow
    {
        /// <summary>
        /// Both items are kept as fields because CanStartItem and the handlers identify the steps
        /// by reference.
        /// </summary>
        private readonly ActivityWorkflowItem _serviceTechnicianWorkflowItem;
        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;
        private bool _canFinish;

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public event EventHandler Completed;

        public string Name => Text.ServiceDataWorkflowTitle;

        public ServiceDataWorkflow(IActivityFactory activityFactory)
        {
            var chapter = new Chapter { Name = Name };
            _serviceTechnicianWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceTechnicianActivity), chapter, null)
            {
                IsMandatory = true
            };
            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceDateActivity), chapter, null)
            {
                IsMandatory = true
            };
            chapter.AddItem(_serviceTechnicianWorkflowItem);
            chapter.AddItem(_serviceDateWorkflowItem);

            Chapters.Add(chapter);

            _serviceTechnicianWorkflowItem.Completed += ServiceTechnicianWorkflowItem_Completed;
            _serviceDateWorkflowItem.Completed += ServiceDateWorkflowItem_Completed;
        }

        /// <summary>
        /// Technician completion only forwards Completed; it does not change CanFinish.
        /// </summary>
        private void ServiceTechnicianWorkflowItem_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        private void ServiceDateWorkflowItem_Completed(object sender, EventArgs e)
        {
            // Nothing in this class resets CanFinish to false, so once the date step passes the
            // workflow stays finishable.
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Pass)
            {
                CanFinish = true;
            }

            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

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
        /// The technician step can start until it has passed, and the date step only after it has.
        /// Any other item is not part of this workflow and throws.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _serviceTechnicianWorkflowItem)
            {
                return _serviceTechnicianWorkflowItem.Result != ExecutorResult.Pass;
            }

            if (item == _serviceDateWorkflowItem)
            {
                return _serviceTechnicianWorkflowItem.Result == ExecutorResult.Pass;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// There is nothing to load, so an already completed task is returned.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each item is cast to IDataProducer, so every item added to these chapters must implement
        /// it or the getter throws.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => ((IDataProducer)item).HasUnsavedData));
    }
}
