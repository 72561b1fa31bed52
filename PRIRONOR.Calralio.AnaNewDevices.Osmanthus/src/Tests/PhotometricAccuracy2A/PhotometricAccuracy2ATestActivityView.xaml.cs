/*
 * Code-behind for the photometric accuracy 2A test view; its constructor only loads the controls
 * declared in the matching XAML markup.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy2A
{
    using System.Windows.Controls;

    /// <summary>
    ///     Interaction logic for PhotometricAccuracy2ATestActivityView.xaml
    /// </summary>
    public partial class PhotometricAccuracy2ATestActivityView : UserControl
    {
        #region Constructors and Destructors

        public PhotometricAccuracy2ATestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
