/*
 * Code-behind for the service provider view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider
{
    /// <summary>
    /// Interaction logic for ServiceProviderActivityView.xaml
    /// </summary>
    public partial class ServiceProviderActivityView : UserControl
    {
        public ServiceProviderActivityView()
        {
            InitializeComponent();
        }
    }
}
