/*
 * Code-behind for the photometric accuracy 1A test view; its constructor only loads the controls
 * declared in the matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy1A
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for PhotometricAccuracy1ATestActivityView.xaml
    /// </summary>
    public partial class PhotometricAccuracy1ATestActivityView : UserControl
    {
        #region Constructors and Destructors

        public PhotometricAccuracy1ATestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
