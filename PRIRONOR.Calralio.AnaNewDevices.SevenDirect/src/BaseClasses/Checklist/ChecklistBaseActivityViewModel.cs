/*
 * Supplies a checklist view with its instruction text, extra-instruction flags and release-notes
 * command, reading state and tables from the activity it wraps. The instruction follows the
 * activity's State. Extra-instruction text and release notes are both off by default and are
 * switched on by overriding the virtual members. The release-notes command is created once in the
 * constructor and always runs the virtual OpenSevenDirectReleaseNotes.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Checklist;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    #region ViewModel
    
    /// <summary>
    /// Base view model for checklist activities, with optional extra instruction text and release
    /// notes.
    /// </summary>
    public abstract class ChecklistBaseActivityViewModel : ChecklistActivityViewModel
    {
        protected ChecklistBaseActivity Activity { get; }
        protected IMediaManager MediaManager { get; }

        /// <summary>
        /// Reads through to the activity on each get, so this property has no separate copy of the
        /// tables.
        /// </summary>
        public IEnumerable<ChecklistTable> ChecklistTables => Activity.ChecklistTables;
        
        /// <summary>
        /// The extra instruction area shows when either text or release notes exist.
        /// </summary>
        public virtual bool ShowAdditionalInstruction => ShowAdditionalInstructionText || HasSevenDirectReleaseNotes;

        /// <summary>
        /// With both flags left false, ShowAdditionalInstruction is false and the extra instruction
        /// area stays hidden.
        /// </summary>
        public virtual bool ShowAdditionalInstructionText => false;

        public virtual bool HasSevenDirectReleaseNotes => false;

        public virtual string AdditionalInstructionText => string.Empty;

        public DelegateCommand OpenSevenDirectReleaseNotesCommand { get; }
        
        public override Instruction Instruction
        {
            get
            {
                // Every checklist state needs a case here; any other value throws.
                switch (Activity.State)
                {
                    case ChecklistActivityState.FirstStepNotComplete:
                    case ChecklistActivityState.FinishedUsingDevice:
                        return new Instruction(Text.CleaningStartInstruction);
                    // The activity sets NotAllChecked while any item has no ticked option.
                    case ChecklistActivityState.NotAllChecked:
                        return new Instruction(AnaSevenText.CleaningInstruction);
                    // Reconnecting keeps the finish prompt because Finish moves the activity
                    // through Reconnecting and back to ReadyForCompletion.
                    case ChecklistActivityState.ReadyForCompletion:
                    case ChecklistActivityState.Reconnecting:
                    case ChecklistActivityState.Completed:
                        return new Instruction(AnaSevenText.ClickFinishToCloseActivity);
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }
        
        public ChecklistBaseActivityViewModel(ChecklistBaseActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            Activity = activity;
            MediaManager = mediaManager;
            // Subclasses change what the command does by overriding OpenSevenDirectReleaseNotes,
            // not by replacing the command.
            OpenSevenDirectReleaseNotesCommand = new DelegateCommand(OpenSevenDirectReleaseNotes);
        }
        
        /// <summary>
        /// Does nothing here; subclasses that have release notes open them.
        /// </summary>
        protected virtual void OpenSevenDirectReleaseNotes()
        {
        }
    }
    
    #endregion
}
