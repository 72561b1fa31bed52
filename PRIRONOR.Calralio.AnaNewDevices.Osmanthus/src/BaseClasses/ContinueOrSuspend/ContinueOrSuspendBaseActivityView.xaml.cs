/*
 * Code-behind for the continue-or-suspend view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend
{
    /// <summary>
    /// Interaction logic for ContinueOrSuspendBaseActivityView.xaml
    /// </summary>
    public partial class ContinueOrSuspendBaseActivityView : UserControl
    {
        public ContinueOrSuspendBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
