/*
 * Code-behind for the service date view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceDate
{
    /// <summary>
    /// Interaction logic for ServiceDateActivityView.xaml
    /// </summary>
    public partial class ServiceDateActivityView : UserControl
    {
        public ServiceDateActivityView()
        {
            InitializeComponent();
        }
    }
}
