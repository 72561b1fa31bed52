/*
 * Code-behind for the system check view; the constructor only calls InitializeComponent to build
 * the layout from its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SystemCheck
{
    /// <summary>
    /// Interaction logic for SystemCheckTestActivityView.xaml
    /// </summary>
    public partial class SystemCheckTestActivityView : UserControl
    {
        public SystemCheckTestActivityView()
        {
            InitializeComponent();
        }
    }
}
