/*
 * Runs the service-data step as one chapter with two mandatory items, technician first and date
 * second. CanStartItem enforces that order: the technician item can be started until it passes,
 * and the date item only after it has passed. Completed is raised after either item completes.
 * CanFinish turns true only when the date item passes, and nothing here sets it back to false.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Workflow;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow
{
    public class ServiceDataWorkflow : ObservableObject, IServiceDataWorkflow
    {
        private readonly ActivityWorkflowItem _serviceTechnicianWorkflowItem;
        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;
        /// <summary>
        /// Backing field for CanFinish; it starts as false.
        /// </summary>
        private bool _canFinish;

        public event EventHandler Completed;

        public string Name
        {
            get { return Text.ServiceDataWorkflowTitle; }
        }

        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        public ServiceDataWorkflow(IActivityFactory activityFactory)
        {
            // The chapter title comes from the same resource text as Name.
            Chapter chapter = new Chapter { Name = this.Name };

            _serviceTechnicianWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceTechnicianActivity), chapter)
            {
                IsMandatory = true
            };

            _serviceDateWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(ServiceDateActivity), chapter)
            {
                IsMandatory = true
            };

            chapter.AddItem(_serviceTechnicianWorkflowItem);
            chapter.AddItem(_serviceDateWorkflowItem);
            Chapters.Add(chapter);

            // Both handlers are attached after the items are in the chapter and the chapter is in
            // Chapters.
            _serviceTechnicianWorkflowItem.Completed += ServiceTechnicianWorkflowItem_Completed;
            _serviceDateWorkflowItem.Completed += ServiceDateWorkflowItem_Completed;
        }

        private void ServiceTechnicianWorkflowItem_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        private void ServiceDateWorkflowItem_Completed(object sender, EventArgs e)
        {
            // A failed date leaves CanFinish as it was, so a later pass can still enable
            // finishing.
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Passed)
            {
                CanFinish = true;
            }

            // Signals that HasUnsavedData may have changed, so bindings read the aggregate again.
            RaisePropertyChanged("HasUnsavedData");
            RaiseCompleted();
        }

        public Task InitializeAsync()
        {
            // No setup is needed, so an already completed task is returned.
            return Task.FromResult(0);
        }

        public bool CanFinish
        {
            get { return _canFinish; }
            set
            {
                // Raises a change only for a real change, so setting the same value twice notifies
                // once.
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged("CanFinish");
                }
            }
        }

        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _serviceTechnicianWorkflowItem)
            {
                // The technician step can be repeated until it has passed.
                return _serviceTechnicianWorkflowItem.Result != ExecutorResult.Passed;
            }
            else if (item == _serviceDateWorkflowItem)
            {
                return _serviceTechnicianWorkflowItem.Result == ExecutorResult.Passed;
            }

            // Any item that is not one of the two in this chapter is rejected with an exception.
            throw new InvalidOperationException();
        }

        private void RaiseCompleted()
        {
            // The null check avoids a NullReferenceException when no handler is subscribed.
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }

        public bool HasUnsavedData
        {
            get
            {
                // True if any item in any chapter has unsaved data; false when every item reports
                // none.
                return Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
            }
        }
    }
}
