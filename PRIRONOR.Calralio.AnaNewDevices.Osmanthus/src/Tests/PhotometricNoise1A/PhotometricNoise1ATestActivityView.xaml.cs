/*
 * Code-behind for the photometric noise 1A test view; its constructor only loads the controls
 * declared in the matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise1A
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for PhotometricNoise1ATestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoise1ATestActivityView : UserControl
    {
        #region Constructors and Destructors

        public PhotometricNoise1ATestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
