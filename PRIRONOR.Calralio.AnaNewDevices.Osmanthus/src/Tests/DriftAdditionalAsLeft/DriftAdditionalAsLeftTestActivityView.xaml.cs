/*
 * Code-behind for the DriftAdditionalAsLeft test view; its constructor only loads the controls
 * declared in the matching XAML markup and keeps no state.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.DriftAdditionalAsLeft
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for DriftAdditionalAsLeftTestActivityView.xaml
    /// </summary>
    public partial class DriftAdditionalAsLeftTestActivityView : UserControl
    {
        #region Constructors and Destructors

        public DriftAdditionalAsLeftTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
