/*
 * View model for resetting Px device statistics, exposing the activity's state, error list and
 * statistics to the view. The constructor links two activity properties by name, builds the
 * commands and subscribes to the activity's PropertyChanged. Every change there re-raises all
 * derived properties and re-evaluates both commands, so Instruction and command enablement follow
 * the activity without per-property checks. Resetting goes through a confirmation prompt, and
 * Proceed is passed straight to the activity.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics
{
    public class ResetPxStatisticsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Instance members

        private ResetPxStatisticsActivity _activity;
        private IMediaManager _mediaManager;

        #endregion

        #region Constructors

        public ResetPxStatisticsActivityViewModel(ResetPxStatisticsActivity activity, IMediaManager mediaManager)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // Links the named activity properties so the AllSelected and PxDeviceStatistics
            // accessors below read and write them through GetProperty and SetProperty; the names
            // must match those strings.
            RegisterProperty<bool>(_activity, "AllSelected");

            RegisterProperty<ObservableCollection<DrabeBexPxDeviceStatistic>>(_activity, "PxDeviceStatistics");

            LinkCommand = new DelegateCommand(Link);
            // The proceed and reset commands are gated by CanProceed and CanReset, which are
            // re-queried on every activity property change.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed);
            ResetStatisticAsyncCommand = new DelegateCommand(async () => await ResetStatistics(),
                CanReset);
            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        #endregion

        #region Further members

        #region Public Properties

        public string Name
        {
            get { return _activity.Name; }
        }

        public ResetPxStatisticsState ActResetPxStatisticsState
        {
            get { return _activity.ActResetPxStatisticsState; }
        }
        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetStatisticAsyncCommand { get; }

        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; }

        public ObservableCollection<IDrabeBexTestError> ErrorList
        {
            get { return _activity.ErrorList; }
        }

        public DelegateCommand LinkCommand { get; }

        #endregion Public Properties

        public bool AllSelected
        {
            get { return GetProperty<bool>("AllSelected"); }
            set { SetProperty("AllSelected", value); }
        }
        public ObservableCollection<DrabeBexPxDeviceStatistic> PxDeviceStatistics
        {
            get { return GetProperty<ObservableCollection<DrabeBexPxDeviceStatistic>>("PxDeviceStatistics"); }
            set
            {
                SetProperty("PxDeviceStatistics", value);
                RaisePropertyChanged("PxDeviceStatistics");
            }
        }

        /// <summary>
        /// Raises every derived name whichever property changed, since Instruction, ProceedLabel
        /// and the command states all depend on the activity.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ActResetPxStatisticsState");
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("ProceedLabel");
            RaisePropertyChanged("PxDeviceStatistics");
            RaisePropertyChanged("AllSelected");
            ProceedCommand.RaiseCanExecuteChanged();
            ResetStatisticAsyncCommand.RaiseCanExecuteChanged();
        }

        public Instruction Instruction
        {
            get
            {
                // One instruction per state. ResetDoneState has an empty second line and
                // ResetErrorState is styled as an error. Any state not listed yields an empty
                // instruction.
                switch (ActResetPxStatisticsState)
                {
                    case ResetPxStatisticsState.WaitStatisticSelectionState:
                        return new Instruction(DrabeBexText.ResetStatisticsInstruktion,
                            DrabeBexText.ClickFinishToEndTheTask);
                    case ResetPxStatisticsState.ResetState:
                        return new Instruction(DrabeBexText.ResetAndUpdateTheStatistic, DrabeBexText.PleaseWait);
                    case ResetPxStatisticsState.ResetDoneState:
                        return new Instruction(DrabeBexText.ResetStatisticDoneInstruktion, "");

                    case ResetPxStatisticsState.ResetErrorState:
                        return new Instruction(DrabeBexText.UpdateFailed,
                            DrabeBexText.ClickFinishToEndTheTask, InstructionCharacter.Error);
                    default:
                        return new Instruction("");
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                // The label is Finish in every state.
                return Text.Finish;
            }
        }

        #endregion
        #region Protected Member Functions

        /// <summary>
        /// Finish is blocked while a reset runs and while the activity reports unsaved data.
        /// </summary>
        protected virtual bool CanProceed()
        {
            return
                ActResetPxStatisticsState != ResetPxStatisticsState.ResetState &&
                !_activity.HasUnsavedData;
        }

        protected virtual bool CanReset()
        {
            // A reset needs at least one statistic marked Clear, so ticking none keeps the button
            // disabled. It also cannot start while a reset is already running.
            return (PxDeviceStatistics.Any(o => o.Clear) && ActResetPxStatisticsState != ResetPxStatisticsState.ResetState);
        }

        #endregion
        #region Private Member Functions

        private async Task Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Only shows the prompt. The reset runs in the callback when the user confirms, so the
        /// command's task can finish before the user answers.
        /// </summary>
        private async Task ResetStatistics()
        {
            try
            {
                ResetConfirmationRequest.Raise(
                    new Confirmation(Confirmation.ConfirmationMode.Information)
                    {
                        Title = DrabeBexText.ResetStatisticsTitle,
                        Content = DrabeBexText.DoYouReallyWantToResetTheStatistics
                    }, async r =>
                    {
                        if (r.Confirmed)
                        {
                            await _activity.ResetStatisticAsync();
                        }
                    });
                await Task.FromResult(0);
            }
            catch (Exception)
            {

            }
        }

        private void Link()
        {
            // The key must match the one HasLink checks, so the link is offered only when this
            // document can be opened.
            _mediaManager.OpenDocument("DrabeBexFirmwareReleaseNotesDocumentNumber");
        }

        #endregion
        #region Further members

        #region Public Properties

        public bool HasLink
        {
            get { return _mediaManager.IsDocumentAvailable("DrabeBexFirmwareReleaseNotesDocumentNumber"); }
        }

        #endregion Public Properties
        #endregion
    }
}
