using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView : UserControl
    {
        /// <summary>
        /// Creates a new instance of the SerialNumberActivityView class
        /// </summary>
        public SerialNumberActivityView()
        {
            // Builds the visual tree declared in the XAML.
            InitializeComponent();
        }
    }
}
