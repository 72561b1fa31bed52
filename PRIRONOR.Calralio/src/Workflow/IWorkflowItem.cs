using System.ComponentModel;

namespace PRIRONOR.Calralio.Workflow
{
    /// <summary>
    /// One step of a workflow, belonging to a chapter.
    /// </summary>
    public interface IWorkflowItem : INotifyPropertyChanged, ICompletable, IDataProducer
    {
        /// <summary>
        /// Gets the Name of the workflow item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the Chapter that the item is a part of.
        /// </summary>
        Chapter Chapter { get; }

        /// <summary>
        /// Gets a value that indicates if the item is mandatory to be performed in order to complete the workflow.
        /// </summary>
        bool IsMandatory { get; }

        /// <summary>
        /// Gets a value that indicates if the activity is the next current.
        /// </summary>
        bool IsNext { get; set; }

        /// <summary>
        /// Gets the result of the activity.
        /// </summary>
        ExecutorResult Result { get; }
    }
}
