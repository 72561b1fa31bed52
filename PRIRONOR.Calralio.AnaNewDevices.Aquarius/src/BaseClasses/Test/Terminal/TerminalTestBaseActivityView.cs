/*
 * Holds the terminal test view and its abstract view model, which exposes a Prism command that
 * calls the activity's Disconnect.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.ChecklistOnly;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal
{
    /// <summary>
    /// Interaction logic for TerminalTestBaseActivityView.xaml
    /// </summary>
    public partial class TerminalTestBaseActivityView : ActivityView
    {
        public TerminalTestBaseActivityView()
        {
            InitializeComponent();
        }
    }

    public abstract class TerminalTestBaseActivityViewModel : ChecklistOnlyTestBaseActivityViewModel
    {
        private readonly TerminalTestBaseActivity _activity;

        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public override string ServiceManualText => Balance.Properties.Text.ServiceManualLink;

        public Prism.Commands.DelegateCommand DisconnectCommand { get; }

        /// <summary>
        /// The activity reaches the base constructor before this null check runs. It is also stored
        /// here so the disconnect command can reach it.
        /// </summary>
        public TerminalTestBaseActivityViewModel(TerminalTestBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            if (activity == null)
            {
                throw new System.ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            DisconnectCommand = new Prism.Commands.DelegateCommand(Disconnect);
        }

        /// <summary>
        /// Declared async void to match the parameterless action that DelegateCommand takes. The
        /// awaited activity method catches everything inside its own try block, so no disconnect
        /// error comes out of this method.
        /// </summary>
        public async void Disconnect()
        {
            await _activity.Disconnect();
        }
    }

}
