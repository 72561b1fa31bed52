/*
 * Code-behind for the drift test view, whose only work is loading the controls declared in the
 * matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Drift
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for DriftTestActivityView.xaml
    /// </summary>
    public partial class DriftTestActivityView : UserControl
    {
        #region Constructors and Destructors

        public DriftTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
