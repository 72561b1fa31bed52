/*
 * Adapts a CalibrationBaseActivity for the view. Tool lists and balance data are read straight
 * from the activity, and the visibility and label properties are derived from the activity's
 * State. Derived view models supply the instruction texts and choose which tool lists to show. The
 * view model listens to the activity's PropertyChanged events to refresh the State-dependent
 * properties, and it forwards Proceed to the activity.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public abstract class CalibrationBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        protected override string ChecklistServiceManualNumber => "CalibrationPreparationInstruction";

        /// <summary>
        /// Holds the same object that is passed to the base, kept as its concrete type so State,
        /// the tool lists and the error flag can be read.
        /// </summary>
        private readonly CalibrationBaseActivity _activity;
        /// <summary>
        /// Static, so every instance shares one logger; only Proceed writes to it.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        protected abstract string CalibrationInstruction { get; }

        protected abstract string ModuleNotInDsmInstruction { get; }

        protected abstract string ModuleHasDifferentCustomerIdInstruction { get; }

        /// <summary>
        /// Each Show flag here defaults to false; a derived view model overrides only the flags for
        /// the tools its calibration uses.
        /// </summary>
        public virtual bool ShowMicrometerList
        {
            get { return false; }
        }

        public virtual bool ShowMicrometerAdaptorList
        {
            get { return false; }
        }

        public virtual bool ShowResistorBoxList
        {
            get { return false; }
        }

        public virtual bool ShowMultiMeterList
        {
            get { return false; }
        }

        public virtual bool ShowBuretteList10ML
        {
            get { return false; }
        }

        public virtual bool ShowBuretteList5ML
        {
            get { return false; }
        }

        public virtual bool ShowBuretteList2ML
        {
            get { return false; }
        }

        public virtual bool ShowBalance
        {
            get { return false; }
        }

        /// <summary>
        /// ShowTools and ShowCalibrationTests each test for a single State, so they are never both
        /// true. In Initializing, SavingSelectedTools and Error, both are false.
        /// </summary>
        public bool ShowTools
        {
            get { return _activity.State == CalibrationActivityState.SelectingCalibrationTools; }
        }

        public bool ShowCalibrationTests
        {
            get { return _activity.State == CalibrationActivityState.Calibrating; }
        }

        /// <summary>
        /// These list properties read through to the activity on every get, so they always return
        /// the activity's current objects.
        /// </summary>
        public MicrometerDataList MicrometerDataList
        {
            get { return _activity.CalibrationToolsDataList.MicrometerDataList; }
        }

        public MicrometerAdaptorDataList MicrometerAdaptorDataList
        {
            get { return _activity.CalibrationToolsDataList.MicrometerAdaptorDataList; }
        }

        public ResistorBoxDataList ResistorBoxDataList
        {
            get { return _activity.CalibrationToolsDataList.ResistorBoxDataList; }
        }

        public MultiMeterDataList MultiMeterDataList
        {
            get { return _activity.CalibrationToolsDataList.MultiMeterDataList; }
        }

        public BuretteDataList BuretteDataList
        {
            get { return _activity.CalibrationToolsDataList.BuretteDataList; }
        }

        /// <summary>
        /// Balance data comes from the balance service tool, not from CalibrationToolsDataList.
        /// </summary>
        public BalanceData BalanceData
        {
            get { return _activity.BalanceServiceTool.BalanceData; }
        }

        /// <summary>
        /// A missing-tool error takes priority. Otherwise a running test comes first, then a
        /// missing DSM entry, then a different customer ID. The two warnings put the calibration
        /// instruction after the warning text.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    // The when guard matters: an Error state without MissingCalibrationToolError
                    // falls through to the default branch and gets the running, DSM and
                    // customer-ID checks.
                    case CalibrationActivityState.Error when _activity.MissingCalibrationToolError:
                        return new Instruction(AquariusText.MissingCalibrationToolInstruction, InstructionCharacter.Error);
                    default:
                        if (IsTestRunning)
                        {
                            return new Instruction(AquariusText.CalibrationCurrentlyInProgress);
                        }

                        if (!_activity.ModulesAreInDsm)
                        {
                            // The warning text comes first, then a newline, then the calibration
                            // instruction, with the finish hint as the second text, so the
                            // technician can still finish despite the warning.
                            return new Instruction($"{ModuleNotInDsmInstruction}\n{CalibrationInstruction}", AquariusText.ClickFinishToEndTheTask, InstructionCharacter.Warning);
                        }

                        if (!_activity.ModulesHaveSameCustomerIdAsEva)
                        {
                            return new Instruction($"{ModuleHasDifferentCustomerIdInstruction}\n{CalibrationInstruction}", AquariusText.ClickFinishToEndTheTask, InstructionCharacter.Warning);
                        }

                        // Without a warning, no instruction character is passed.
                        return new Instruction(CalibrationInstruction, AquariusText.ClickFinishToEndTheTask);
                }
            }
        }

        public CalibrationBaseActivityViewModel(CalibrationBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
            // Subscribing here means the State-derived flags refresh from the first state change
            // onward.
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        /// <summary>
        /// Any activity property change refreshes these three properties, since each depends on
        /// State.
        /// </summary>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ShowTools");
            RaisePropertyChanged("ShowCalibrationTests");
            // ProceedLabel is included because its text switches to Next during tool selection.
            RaisePropertyChanged("ProceedLabel");
        }

        /// <summary>
        /// The method is async void, so exceptions are caught here; they would otherwise escape to
        /// the dispatcher. Cancellation is ignored and anything else is logged.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (OperationCanceledException)
            {
                // Ignored
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Error always allows proceeding so the task can be closed. During tool selection, the
        /// full tool selection is required.
        /// </summary>
        public override bool CanProceed()
        {
            if (_activity.State == CalibrationActivityState.Error)
            {
                return true;
            }

            if (_activity.State == CalibrationActivityState.SelectingCalibrationTools)
            {
                return _activity.CalibrationToolsAreSelected;
            }

            // Any other state, such as Calibrating, Initializing or SavingSelectedTools, is left
            // to the base rule.
            return base.CanProceed();
        }

        public override string ProceedLabel
        {
            get
            {
                // Here Proceed saves the selection and moves on to Calibrating instead of
                // finishing, so the button reads Next.
                if (_activity.State == CalibrationActivityState.SelectingCalibrationTools)
                {
                    return AquariusText.Next;
                }

                return base.ProceedLabel;
            }
        }
    }
}
