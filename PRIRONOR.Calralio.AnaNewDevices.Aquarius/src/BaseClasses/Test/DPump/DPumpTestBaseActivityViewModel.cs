/*
 * View model for DPump module checklist tests. It sets the service manual link text and the
 * cleaning instruction, and exposes DisconnectCommand, which forwards to the activity's
 * Disconnect.
 */
using Prism.Commands;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;
using balanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DPump
{
    /// <summary>
    /// DPump test base activity view model
    /// </summary>
    public abstract class DPumpTestBaseActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        private readonly DPumpTestBaseActivity _activity;
        protected override string ChecklistServiceManualNumber
        {
            get { return "ServiceManual"; }
        }

        /// <summary>
        /// Gets the text for the service manual link.
        /// </summary>
        public override string ServiceManualText
        {
            get { return balanceText.ServiceManualLink; }

        }

        protected override string InstructionText
        {
            get { return Text.ModulesCleaningInstruction; }
        }

        public DelegateCommand DisconnectCommand { get; }

        public DPumpTestBaseActivityViewModel(DPumpTestBaseActivity activity, IMediaManager mediaManager) 
            : base(activity, mediaManager)
        {
            _activity = activity;
            // Created once in the constructor with no CanExecute delegate, so the command can
            // always run.
            DisconnectCommand = new DelegateCommand(Disconnect);
        }

        /// <summary>
        /// Declared async void to fit DelegateCommand's plain action; the activity's Disconnect
        /// catches errors inside its own try block.
        /// </summary>
        public async void Disconnect()
        {
            await _activity.Disconnect();
        }


    }
}
