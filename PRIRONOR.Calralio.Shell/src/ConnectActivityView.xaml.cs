/*
 * Code-behind for the connect view; it only loads the XAML markup.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System.Windows.Controls;

    public partial class ConnectActivityView : UserControl
    {
        public ConnectActivityView()
        {
            this.InitializeComponent();
        }
    }
}
