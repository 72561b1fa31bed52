using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    /// <summary>
    /// Interface of a checklist test that can be shown in the UI.
    /// </summary>
    public interface IChecklistTest : INotifyPropertyChanged
    {
        /// <summary>
        /// List of available checklists corresponding to the type of test.
        /// </summary>
        IEnumerable<IChecklistTestItem> Checklist { get; }

        /// <summary>
        /// The checklist options that the user can choose from when filling in the checklist.
        /// </summary>
        IEnumerable<IChecklistItemOption> ChecklistOptions { get; }

        /// <summary>
        /// Name of the checklist displayed in UI.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Resets the tests.
        /// </summary>
        void Reset();

        /// <summary>
        /// Indicates if the checklist test has a manual checklist.
        /// </summary>
        bool HasManualChecklist { get; }

        /// <summary>
        /// The manual checklist of the test.
        /// </summary>
        ISingleModuleChecklist ManualChecklist { get; }

        /// <summary>
        /// Initializes the tests.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task InitializeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Indicates whether there are unsaved data.
        /// </summary>
        bool HasUnsavedData { get; }

        /// <summary>
        /// Gets the executor result.
        /// </summary>
        ExecutorResult GetExecutorResult();

        /// <summary>
        /// States whether the ChecklistTestItem view is expanded or not.
        /// </summary>
        bool IsExpanded { get; }
        /// <summary>
        /// Gets the module data used by the test.
        /// </summary>
        IModuleData ModuleData { get; }
        /// <summary>
        /// Indicates whether the test may be finished now.
        /// </summary>
        bool CanFinish { get; }
    }
}
