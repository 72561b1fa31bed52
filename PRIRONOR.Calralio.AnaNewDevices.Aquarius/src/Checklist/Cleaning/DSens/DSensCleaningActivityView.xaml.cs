/*
 * Code-behind of the dSens cleaning view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens
{
    public partial class DSensCleaningActivityView : UserControl
    {
        public DSensCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
