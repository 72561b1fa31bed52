namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2
{
    //BaseView to be used for every TerminalV2 checklist test
    public partial class TerminalV2TestBaseActivityView : System.Windows.Controls.UserControl
    {
        public TerminalV2TestBaseActivityView()
        {
            // Loads the XAML; the markup declares no elements, so derived checklist views give it
            // content.
            InitializeComponent();
        }
    }
}
