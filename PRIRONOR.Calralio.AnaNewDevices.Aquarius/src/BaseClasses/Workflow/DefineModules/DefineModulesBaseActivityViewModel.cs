/*
 * Presents a define-modules activity to the view, exposing its module lists, an instruction and a
 * Proceed command. The instruction turns into a warning when a module is missing from the DSM
 * device list. Every change notification from the activity refreshes the command's enabled state,
 * the instruction and the edit flag.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules
{
    public abstract class DefineModulesBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly DefineModulesBaseActivity _activity;

        public string Name => _activity.Name;
        protected virtual string InstructionText => AquariusText.DefineModulesInstruction;
        public virtual Instruction Instruction => _activity.ModuleNotInDsm ? 
            new Instruction(AquariusText.MakeSureAllConnectedModulesAreListedInDsm, InstructionCharacter.Warning) : 
            new Instruction(InstructionText);
        /// <summary>
        /// Editing is locked while any module is not in the DSM list, matching the warning
        /// instruction.
        /// </summary>
        public bool CanEdit => !_activity.ModuleNotInDsm;
        public virtual string ProceedLabel => AquariusText.Finish;
        public DelegateCommand ProceedCommand{ get; }
        public IAquariusDevices AquariusDevices => _activity.AquariusDevices;

        public DefineModulesBaseActivityViewModel(DefineModulesBaseActivity activity)
        {
            _activity = activity;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            _activity.PropertyChanged += Activity_PropertyChanged;
        }
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is ignored, because the activity signals list changes under a name
            // that matches no property.
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanEdit));
        }

        protected virtual bool CanProceed()
        {
            // Enabled only when neither this view model nor the module collection reports errors.
            return !HasErrors && !AquariusDevices.HasErrors;
        }

        private void Proceed()
        {
            _activity.Proceed();
        }
    }
}
