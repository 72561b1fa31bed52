/*
 * Code-behind for the service provider view; it only builds the component tree defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public partial class ServiceProviderActivityView : ActivityView
    {
        public ServiceProviderActivityView()
        {
            InitializeComponent();
        }
    }
}
