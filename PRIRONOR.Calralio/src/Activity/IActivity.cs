using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Activity
{
    /// <summary>
    /// A unit of work with an ordered lifecycle: setConfiguration, InitializeAsync, ActivateAsync,
    /// then Deactivate or CancelAsync.
    /// </summary>
    public interface IActivity : IModel, IDataProducer, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when the activity finishes; Result holds the outcome.
        /// </summary>
        event EventHandler Completed;

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the result of the activity.
        /// </summary>
        ExecutorResult Result { get; }
        
        /// <summary>
        /// Gets if the activity is a part of a surrounding workflow.
        /// </summary>
        bool IsPartOfAWorkflow { get; set; }

        /// <summary>
        /// Gets if the activity is a remark to be used inside a workflow only
        /// </summary>
        bool IsRemarkForInternalUseOnly { get; set; }

        /// <summary>
        /// Called before the activity is initialized and activated.
        /// </summary>
        bool setConfiguration(object configuration);

        /// <summary>
        /// Gts configuration
        /// </summary>
        /// <returns></returns>
        object getConfiguration();

        /// <summary>
        /// Called to initialize the activity by switching the service operation.
        /// </summary>
        Task InitializeAsync();

        /// <summary>
        /// Called when the activity was selected to perform.
        /// </summary>
        Task ActivateAsync();

        /// <summary>
        /// Determines whether the task is activated or not
        /// </summary>
        Task ActivatedAsync();

        /// <summary>
        /// Called when the activity is deactivated because the user starts another.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Cancels the activity.
        /// </summary>
        Task CancelAsync();
    }
}
