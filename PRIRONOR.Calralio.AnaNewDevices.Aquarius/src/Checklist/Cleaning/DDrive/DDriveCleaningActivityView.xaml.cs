/*
 * Code-behind of the dDrive cleaning view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DDrive
{
    public partial class DDriveCleaningActivityView : UserControl
    {
        public DDriveCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
