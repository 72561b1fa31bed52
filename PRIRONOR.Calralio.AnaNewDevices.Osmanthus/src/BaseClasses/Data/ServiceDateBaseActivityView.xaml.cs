/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Data
{
    public partial class ServiceDateBaseActivityView : UserControl
    {
        public ServiceDateBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
