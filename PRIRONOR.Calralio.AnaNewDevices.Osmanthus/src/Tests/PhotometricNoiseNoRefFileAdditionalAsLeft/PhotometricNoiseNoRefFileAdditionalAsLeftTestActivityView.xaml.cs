/*
 * Code-behind for the additional as-left no-reference-file photometric noise test view; the
 * constructor only calls InitializeComponent to build the XAML-declared controls.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFileAdditionalAsLeft
{
    /// <summary>
    /// Interaction logic for PhotometricNoiseNoRefFileAdditionalAsLeftTestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoiseNoRefFileAdditionalAsLeftTestActivityView
    {
        #region Construction and Destruction

        public PhotometricNoiseNoRefFileAdditionalAsLeftTestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
