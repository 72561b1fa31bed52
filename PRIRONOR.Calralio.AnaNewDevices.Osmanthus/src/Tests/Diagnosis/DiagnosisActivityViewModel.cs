/*
 * Presents the diagnosis activity to the view. It exposes the activity's data, shows either the
 * parameters or the open-folder button depending on executor state, and supplies instructions for
 * each state. Every PropertyChanged of the activity refreshes those flags and requeries the
 * Proceed and Reset commands. Reset asks for confirmation when there is unsaved work, and opening
 * the folder creates it first if needed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis
{
    public class DiagnosisActivityViewModel : ExecutorBaseActivityViewModel
    {
        private readonly DiagnosisActivity _activity;
        private static readonly ILogger Logger = new Logger();

        public DelegateCommand ResetCommand { get; }
        public DelegateCommand OpenFileFolderCommand { get; }

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }
        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        public IDiagnosisData DiagnosisData => _activity.DiagnosisData;

        /// <summary>
        /// Parameters are shown only while the executor is in parameter selection; the folder
        /// button appears only after the method has finished.
        /// </summary>
        public bool ShowDiagnosisParameters => this._activity.OsmanthusExecutorState == OsmanthusExecutorState.SelectConfigFileState;
        public bool ShowOpenFileFolderButton => this._activity.OsmanthusExecutorState == OsmanthusExecutorState.MethodFinishedState;
        /// <summary>
        /// Test settings appear once a diagnosis type whose integer form is not -1 is selected.
        /// </summary>
        public bool ShowTestSettings => System.Convert.ToInt32(DiagnosisData.Values.DiagnosisTypeEnum.NewSelectedValue) != -1;

        /// <summary>
        /// Proceeding also needs an idle executor: not running, reading results, sending the file
        /// or preparing the device.
        /// </summary>
        protected override bool CanProceed() => _activity.CanProceed() &&
                                                _activity.OsmanthusExecutorState != OsmanthusExecutorState.RunningState &&
                                                _activity.OsmanthusExecutorState != OsmanthusExecutorState.ReadingResultState &&
                                                _activity.OsmanthusExecutorState != OsmanthusExecutorState.OpenAndSendConfigFileState &&
                                                _activity.OsmanthusExecutorState != OsmanthusExecutorState.PreparingDeviceBeforeExecuting;

        public bool CanReset() => _activity.CanReset();

        public bool HasUnsavedData => _activity.HasUnsavedData;

        /// <summary>
        /// Selecting and preparing both show the parameter and start hints. The finished state adds
        /// an information-style hint to click Finish, and any other state falls back to the base
        /// instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (_activity.OsmanthusExecutorState)
                {
                    case OsmanthusExecutorState.PreparingDeviceBeforeExecuting:
                    case OsmanthusExecutorState.SelectConfigFileState:
                        return new Instruction(OsmanthusText.DefineDiagnosisParameter,
                            OsmanthusText.ClickStartToStartDiagnosis);
                    case OsmanthusExecutorState.OpenAndSendConfigFileState:
                        return new Instruction(OsmanthusText.SendingTaskToInstrument);
                    case OsmanthusExecutorState.RunningState:
                        return new Instruction(OsmanthusText.DiagnosisIsRunning);
                    case OsmanthusExecutorState.MethodFinishedState:
                        return new Instruction(OsmanthusText.DiagnosisIsComplete, OsmanthusText.ClickFinishToEndTask, InstructionCharacter.Information);
                        
                    default:
                        return base.Instruction;
                }
            }
        }

        public DiagnosisActivityViewModel(DiagnosisActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

            // Reset is gated by CanReset, while OpenFileFolder has no condition and can always
            // run.
            ResetCommand = new DelegateCommand(Reset, CanReset);
            OpenFileFolderCommand = new DelegateCommand(OpenFileFolder);
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        /// <summary>
        /// The handler reacts to every activity property change without checking the name, because
        /// state changes and forwarded value changes both arrive here and affect visibility or
        /// command availability.
        /// </summary>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ShowOpenFileFolderButton");
            RaisePropertyChanged("ShowDiagnosisParameters");

            ResetCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creates the diagnosis result folder when it is missing, so Process.Start is given an
        /// existing path.
        /// </summary>
        private void OpenFileFolder()
        {
            string path = OsmanthusConstants.DiagnoseResultPath;

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Process.Start(path);
        }

        /// <summary>
        /// With unsaved data, the reset happens only if the user confirms the Yes/No dialog;
        /// otherwise it happens at once. In both paths the activity resets before the base reloads
        /// model values.
        /// </summary>
        private void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = Text.CancelConfirmationTitle,
                        Content = Text.CancelConfirmationMessage
                    }, r =>
                    {
                        if (r.Confirmed)
                        {
                            this._activity.Reset();
                            base.ResetToModelValues();
                        }
                    });
                }
                else
                {
                    _activity.Reset();
                    base.ResetToModelValues();
                }
            }
            catch (Exception e)
            {
                // A failure while resetting or raising the dialog ends here and is not rethrown.
                Logger.Error(e);
            }
        }
    }
}
