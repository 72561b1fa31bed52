/*
 * Chooses the instruction shown for a preparation activity from its state and its HasNoUserRights
 * flag.
 */
using System;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    /// <summary>
    /// Provides the logic the preparation process.
    /// </summary>
    public class PreparationActivityViewModel : ChecklistActivityViewModel
    {
        private readonly PreparationActivity _activity;

        /// <summary>
        /// Initializes a new instance of the PreparationActivityViewModel class.
        /// </summary>
        /// <param name="activity">Needed to access checklist items.</param>
        /// <exception cref="ArgumentNullException"><paramref name="activity"/> is <c>null</c></exception>
        public PreparationActivityViewModel(PreparationActivity activity)
            : base(activity)
        {
            // This check runs after base(activity), so the base constructor receives a null
            // argument before it is rejected here.
            if(activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;
        }
        
        public override Instruction Instruction
        {
            get
            {
                switch(_activity.State)
                {
                    case ChecklistActivityState.Waiting:
                    case ChecklistActivityState.Active:
                    case ChecklistActivityState.Finished:
                    {
                        // Waiting, Active and Finished share one instruction text; without rights,
                        // the error instruction with the Error character replaces it in all three
                        // states.
                        if (!_activity.HasNoUserRights)
                        {
                            return new Instruction(Text.PreparationInstruction);
                        }
                        else
                        {
                            return new Instruction(Text.ReportUserRightsError, InstructionCharacter.Error);
                        }

                    }
                    // Any state other than those three, Aborted included, throws
                    // ArgumentOutOfRangeException, so the getter must not be read in those states.
                    case ChecklistActivityState.Aborted:
                    default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }
    }
}
