/*
 * Code-behind for the settings user control; it only loads its layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Shell
{
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
