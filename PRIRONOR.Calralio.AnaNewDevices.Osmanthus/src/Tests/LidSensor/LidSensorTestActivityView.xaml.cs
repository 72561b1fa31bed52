/*
 * Code-behind for the lid sensor test view; the constructor only loads the controls declared in
 * the matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.LidSensor
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for LidSensorTestActivityView.xaml
    /// </summary>
    public partial class LidSensorTestActivityView : UserControl
    {
        #region Constructors and Destructors

        public LidSensorTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
