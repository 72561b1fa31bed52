using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
    /// <summary>
    /// Interaction logic for SetVolumeActivityView.xaml
    /// </summary>
    public partial class SetVolumeActivityView : UserControl
    {
        /// <summary>
        /// Sets up the user interface
        /// </summary>
        public SetVolumeActivityView()
        {
            // Builds the visual tree declared in the XAML; the view has no code-behind logic
            // beyond this.
            InitializeComponent();
        }
    }
}
