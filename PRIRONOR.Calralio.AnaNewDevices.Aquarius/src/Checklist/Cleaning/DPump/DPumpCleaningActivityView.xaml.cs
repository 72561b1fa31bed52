/*
 * Code-behind of the dPump cleaning view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    public partial class DPumpCleaningActivityView : UserControl
    {
        public DPumpCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
