/*
 * Code-behind for the service technician view as an ActivityView; it only loads the XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Interaction logic for ServiceTechnicianActivityView.xaml
    /// </summary>
    public partial class ServiceTechnicianActivityView : ActivityView
    {
        public ServiceTechnicianActivityView()
        {
            InitializeComponent();
        }
    }
}
