/*
 * Code-behind for a WPF view derived from ActivityView; the constructor only loads the layout
 * defined in the matching XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    /// <summary>
    /// Interaction logic for McSensitivityBaseTestActivityView.xaml
    /// </summary>
    public partial class McSensitivityBaseTestActivityView : ActivityView
    {
        public McSensitivityBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
