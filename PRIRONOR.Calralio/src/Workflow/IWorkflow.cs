using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Workflow
{
    /// <summary>
    /// A workflow made of chapters of items that must be started in order.
    /// </summary>
    public interface IWorkflow : ICompletable, INamed, IInitializable,  IDataProducer, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the chapters of the workflow with its containing items.
        /// </summary>
        ObservableCollection<Chapter> Chapters { get; }

        /// <summary>
        /// Gets a value that indicates if the current workflow has achieved valid completion,
        /// meaning that can be finish as expected.
        /// </summary>
        bool CanFinish { get; }

        /// <summary>Determines whether a workflow item can be started. An item may be unstartable for
        /// example if it is not the next item to perform.</summary>
        bool CanStartItem(IWorkflowItem item);
    }
}
