/*
 * Service-data workflow with one chapter. The constructor builds that chapter around a single
 * mandatory service-date activity item and subscribes to the item's completion. When the item
 * completes, the workflow enables finishing only on an Ok result, refreshes HasUnsavedData and
 * raises its own Completed event. CanStartItem accepts only that item and lets it run again until
 * it has succeeded.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
    public class ServiceDataWorkflow : ObservableObject, IServiceDataWorkflow
    {
        #region Fields

        private readonly ActivityWorkflowItem _serviceDateWorkflowItem;

        #endregion


        #region Events

        public event EventHandler Completed;

        #endregion


        #region Public properties

        public string Name => Text.ServiceDataWorkflowTitle;


        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        #endregion


        #region CTOR

        public ServiceDataWorkflow(IActivityFactory activityFactory)
        {
            var testChapter = new Chapter
            {
                Name = Name
            };

            _serviceDateWorkflowItem =
                new ActivityWorkflowItem(activityFactory, typeof (ServiceDateActivity), testChapter)
                {
                    IsMandatory = true
                };

            testChapter.AddItem(_serviceDateWorkflowItem);
            Chapters.Add(testChapter);

            // The subscription is made after the item is added to the chapter. It is the only
            // route by which CanFinish and Completed change.
            _serviceDateWorkflowItem.Completed += ServiceDateActivityCompleted;
        }

        #endregion


        #region Event handler

        /// <summary>
        /// Nothing here resets CanFinish, so once an Ok result sets it, it stays true. A result
        /// other than Ok still raises Completed, which leaves finishing disabled.
        /// </summary>
        private void ServiceDateActivityCompleted(object sender, EventArgs e)
        {
            if (_serviceDateWorkflowItem.Result == ExecutorResult.Ok)
            {
                CanFinish = true;
            }
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        #endregion


        #region Public methods

        /// <summary>
        /// There is nothing to load, so the method returns an already completed task.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.FromResult(0);
        }


        private bool _canFinish;

        public bool CanFinish
        {
            get { return _canFinish; }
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
        /// Passing any item other than the service-date item throws InvalidOperationException.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (item == _serviceDateWorkflowItem)
            {
                return _serviceDateWorkflowItem.Result != ExecutorResult.Ok;
            }
            throw new InvalidOperationException();
        }

        #endregion


        #region Private methods

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        #endregion


        #region IDataProducer implementation

        /// <summary>
        /// True when any item in any chapter reports unsaved data. With the single chapter, this
        /// reflects only the service-date item.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));

        #endregion
    }
}
