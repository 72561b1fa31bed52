/*
 * Code-behind of the burette cleaning view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette
{
    public partial class BuretteCleaningActivityView : UserControl
    {
        public BuretteCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
