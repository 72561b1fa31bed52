/*
 * Describes one checklist section for display and reporting. It exposes the section's items and
 * options, section and title texts with their keys, a report table id and two report column
 * titles. It also offers Reset, an unsaved-data flag, an ExecutorResult and whether the section
 * can finish. Property-change notifications let views follow these values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public interface ISingleBaseChecklist : INotifyPropertyChanged
    {
        IEnumerable<IChecklistItem> Checklist
        {
            get;
        }

        IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get;
        }

        bool IsExpanded
        {
            get;
        }

        string SectionName
        {
            get;
        }

        string SectionNameKey
        {
            get;
        }

        string Title
        {
            get;
        }

        string TitleNameKey
        {
            get;
        }

        bool ShowTitle
        {
            get;
        }

        string TableIdForReport
        {
            get;
        }

        void Reset();

        /// <summary>
        /// Get names of two columns for report
        /// </summary>
        string Column1TitleForReport
        {
            get;
        }

        /// <summary>
        /// Get names of two columns for report
        /// </summary>
        string Column2TitleForReport
        {
            get;
        }

        /// <summary>
        /// Mirrors IDataProducer's member of the same name without inheriting that interface.
        /// </summary>
        bool HasUnsavedData { get; }

        ExecutorResult GetExecutorResult();

        bool CanFinish { get; }
    }
}
