/*
 * Code-behind for the serial-number view; the constructor only calls InitializeComponent, which
 * builds the controls declared in the matching XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber
{
    /// <summary>
    /// Interaction logic for ModuleSerialNumberBaseActivityView.xaml
    /// </summary>
    public partial class ModuleSerialNumberBaseActivityView : UserControl
    {
        public ModuleSerialNumberBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
