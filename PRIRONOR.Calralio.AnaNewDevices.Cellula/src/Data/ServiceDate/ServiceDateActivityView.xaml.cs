/*
 * Code-behind for the service-date view, whose constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate
{
    /// <summary>
    /// Interaction logic for ServiceDateActivityView.xaml.
    /// </summary>
    public partial class ServiceDateActivityView : UserControl
    {
        public ServiceDateActivityView()
        {
            InitializeComponent();
        }
    }
}
