/*
 * Code-behind whose constructor only loads the service date view's layout declared in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data.ServiceDate
{
    public partial class ServiceDateActivityView : UserControl
    {
        public ServiceDateActivityView()
        {
            InitializeComponent();
        }
    }
}
