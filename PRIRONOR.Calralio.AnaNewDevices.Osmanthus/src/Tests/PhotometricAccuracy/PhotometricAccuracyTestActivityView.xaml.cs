/*
 * Code-behind for the photometric accuracy test view; its constructor only loads the controls
 * declared in the matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for PhotometricAccuracyTestActivityView.xaml
    /// </summary>
    public partial class PhotometricAccuracyTestActivityView : UserControl
    {
        #region Constructors and Destructors

        public PhotometricAccuracyTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
