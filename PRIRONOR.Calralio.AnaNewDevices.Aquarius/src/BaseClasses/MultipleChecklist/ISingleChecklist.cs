/*
 * Exposes one checklist section with its items, options, titles and report table id, and raises
 * change notifications through INotifyPropertyChanged. Besides display state, it reports unsaved
 * data and whether it can finish, can be reset, ties to one module's data and produces an
 * ExecutorResult.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    public interface ISingleChecklist : INotifyPropertyChanged
    {
        IEnumerable<IChecklistItem> Checklist { get; }
        IEnumerable<IChecklistItemOption> ChecklistOptions { get; }
        bool IsExpanded { get; }
        string SectionName { get; }
        string Title { get; }
        string TitleNameKey { get; }
        bool ShowTitle { get; }
        string TableIdForReport { get; }
        void Reset();
        bool HasUnsavedData { get; }
        ExecutorResult GetExecutorResult();
        IModuleData ModuleData { get; }

        bool CanFinish { get; }
    }
}
