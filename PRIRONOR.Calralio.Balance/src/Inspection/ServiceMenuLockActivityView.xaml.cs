/*
 * Code-behind for the service menu lock view; it only loads the XAML-defined layout.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using Style.Controls;

    /// <summary>
    /// Interaction logic for ServiceMenuLockActivityView.xaml
    /// </summary>
    public partial class ServiceMenuLockActivityView : ActivityView
    {
        public ServiceMenuLockActivityView()
        {
            this.InitializeComponent();
        }
    }
}
