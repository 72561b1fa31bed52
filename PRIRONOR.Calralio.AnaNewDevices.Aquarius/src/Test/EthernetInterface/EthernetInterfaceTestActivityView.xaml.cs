using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.EthernetInterface
{
    /// <summary>
    /// Ethernet interface test activity view
    /// </summary>
    public partial class EthernetInterfaceTestActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetInterfaceTestActivityView"/> class.
        /// </summary>
        public EthernetInterfaceTestActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
