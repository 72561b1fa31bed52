/*
 * Presents the define-modules step of the single-module functional test. The activity's State
 * decides whether the module type choice or the device lists are shown, what the proceed button
 * says and which instruction appears. SelectedModuleType is stored through a property registered
 * on the system overview. Any property change on the activity re-evaluates the proceed command and
 * both visibility flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Properties = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        #region private fields
        private readonly DefineModulesActivity _activity;
        #endregion

        #region public properties

        public ModuleType SelectedModuleType
        {
            get { return GetProperty<ModuleType>("SelectedModuleType"); }
            set
            {
                SetProperty("SelectedModuleType", value);
                // This notification is raised on every assignment, even when the value has not
                // changed.
                RaisePropertyChanged("SelectedModuleType");
            }
        }

        public IEnumerable<ModuleType> ModuleTypeList => _activity.SystemOverview.ModuleTypeList;

        public bool ShowModuleTypeSelection
        {
            get
            {
                // Initializing also shows the type choice, so the radio buttons are already
                // visible before OnInitializeAsync switches to SelectingModuleType.
                switch (_activity.State)
                {
                    case DefineModulesState.Initializing:
                    case DefineModulesState.SelectingModuleType:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The device lists appear only in the SelectingModules stage.
        /// </summary>
        public bool ShowAquariusDevices
        {
            get
            {
                switch (_activity.State)
                {
                    case DefineModulesState.SelectingModules:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public override string ProceedLabel
        {
            get
            {
                // The label is Finish on the module list stage and Next otherwise. With Terminal
                // chosen, pressing Next in the type stage already hands over to the base activity.
                return ShowAquariusDevices ? Properties.AquariusText.Finish : Properties.AquariusText.Next;
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // The base instruction is used only while selecting modules and while
                // ModuleNotInDsm is true; in all other cases the select-one-module text is shown.
                if (_activity.State == DefineModulesState.SelectingModules && _activity.ModuleNotInDsm)
                {
                    return base.Instruction;
                }

                return new Instruction(Properties.AquariusText.SelectOneModuleThatIsPartFunctionalTest);
            }
        }

        #endregion

        #region constructor(s)


        public DefineModulesActivityViewModel(DefineModulesActivity activity)
            : base(activity)
        {
            _activity = activity;

            // Ties this view model's SelectedModuleType to the overview property of the same name,
            // whose setter updates which device lists are visible.
            RegisterProperty<ModuleType>(_activity.SystemOverview, "SelectedModuleType");

            _activity.PropertyChanged += Activity_PropertyChanged;
        }
        #endregion

        #region event

        /// <summary>
        /// This runs for every activity change, whatever its name, including the forwarded overview
        /// changes, so CanProceed is checked again after a module type is picked. ProceedCommand
        /// must be a DelegateCommandBase for the cast to succeed.
        /// </summary>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ((DelegateCommandBase)ProceedCommand).RaiseCanExecuteChanged();
            RaisePropertyChanged("ShowModuleTypeSelection");
            RaisePropertyChanged("ShowAquariusDevices");
        }
        #endregion
        protected override bool CanProceed()
        {
            switch (_activity.State)
            {
                case DefineModulesState.SelectingModuleType:
                    // In the type stage, any selection other than None enables proceeding.
                    return SelectedModuleType != ModuleType.None;
                case DefineModulesState.SelectingModules:
                    // In the module stage, both this view model and the device set must be free of
                    // errors.
                    return !HasErrors && !_activity.AquariusDevices.HasErrors;
                // Initializing and any other state keep the proceed command disabled.
                default:
                    return false;
            }
        }
    }

}
