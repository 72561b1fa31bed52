/*
 * Presents a BoardExchangeBaseActivity to the view: it exposes its exchange data, supplies
 * instruction texts, and blocks proceeding while initial data is invalid. While the activity is in
 * Error, it turns the activity's error flags into an error instruction. Every PropertyChanged from
 * the activity, including forwarded data changes, re-evaluates the proceed command and raises
 * change notifications for Instruction and CanEdit.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange
{
    public abstract class BoardExchangeBaseActivityViewModel : ModifyMultipleDataActivityViewModel
    {
        private readonly BoardExchangeBaseActivity _activity;
        
        protected override string NotInDsmInstruction { get { return Properties.AquariusText.DeviceDoesNotExistInDsm; } }
        /// <summary>
        /// An empty instruction is supplied for a differing customer id.
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction { get { return string.Empty; } }

        protected override string ChecklistServiceManualNumber { get { return "ServiceManual"; } }

        public Data.IBoardExchangeBaseData BoardExchangeData
        {
            get { return _activity.BoardExchangeData; }
        }

        protected override string InstructionText { get { return Properties.AquariusText.MainboardExchangeInstruction; } }

        /// <summary>
        /// An initial-data error blocks proceeding whatever the base class would decide.
        /// </summary>
        protected override bool CanProceed()
        {
            if (_activity.InitialDataError)
            {
                return false;
            }

            return base.CanProceed();
        }

        public override Instruction Instruction
        {
            get
            {
                // Flags are tested in the same order initialization checks them: missing DSM
                // entry, model mismatch, invalid initial data. In Error with no flag set, and in
                // every other state, the base instruction is used.
                switch (_activity.State)
                {
                    case ModifyMultipleDataState.Error:

                        if (_activity.DeviceNotInDsmError)
                        {
                            return new Instruction(NotInDsmInstruction, InstructionCharacter.Error);
                        }

                        if (_activity.DeviceDoesNotMatchDsmEntryError)
                        {
                            return new Instruction(Properties.AquariusText.DeviceDoesNotMatchDsmEntry,
                                InstructionCharacter.Error);
                        }

                        if (_activity.InitialDataError)
                        {
                            return new Instruction(Properties.AquariusText.LoadingOfNewDataNotAllowed,
                                Properties.AquariusText.ModelAndSerialNumberMustaMatch, InstructionCharacter.Error);
                        }

                        break;
                }

                return base.Instruction;
            }
        }

        public BoardExchangeBaseActivityViewModel(BoardExchangeBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
            _activity = activity;
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler ignores which property changed, so any change re-checks CanProceed and
            // re-reads the instruction.
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("CanEdit");
        }
    }
}
