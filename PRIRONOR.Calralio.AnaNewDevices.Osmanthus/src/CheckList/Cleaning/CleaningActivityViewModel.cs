/*
 * Chooses the instruction text for the cleaning checklist from the activity's state and keeps the
 * view in step with it. Each State change on the activity raises a change for Instruction and
 * re-queries ProceedCommand, so the text and the proceed button follow the state.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.Cleaning
{
	public class CleaningActivityViewModel : ChecklistActivityViewModel
	{
		private readonly CleaningActivity _activity;

		public override Instruction Instruction
		{
			get
			{
				switch (_activity.State)
				{
					// Editing, Remarks and Finished all show the same instruction to perform the
					// steps and then press Finish.
					case ChecklistActivityState.EditChecklist:
					case ChecklistActivityState.Finished:
					case ChecklistActivityState.Remarks:
						return new Instruction(CommonBaseClassesText.PerformTheStepsBelow, CommonBaseClassesText.AfterCompletionPressFinish);
					case ChecklistActivityState.Saving:
						return new Instruction("", Text.PleaseWait);
					default:
						// Any state not listed above throws when Instruction is read.
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public CleaningActivityViewModel(CleaningActivity activity) : base(activity)
		{
			_activity = activity;
			_activity.PropertyChanged += _activity_PropertyChanged;
		}

		private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes are ignored; only State affects the instruction and command.
			if (e.PropertyName == nameof(_activity.State))
			{
				RaisePropertyChanged(nameof(Instruction));
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}
	}
}
