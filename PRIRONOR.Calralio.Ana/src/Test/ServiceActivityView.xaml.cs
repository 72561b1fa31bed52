/*
 * Code-behind for the service activity view; the constructor only loads the XAML-defined
 * component.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Ana.Test
{
    public partial class ServiceActivityView : ActivityView
    {
        public ServiceActivityView()
        {
            InitializeComponent();
        }
    }
}
