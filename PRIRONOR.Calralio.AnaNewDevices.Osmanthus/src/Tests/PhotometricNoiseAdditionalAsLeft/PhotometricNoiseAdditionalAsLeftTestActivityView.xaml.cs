/*
 * Code-behind for the additional as-left photometric noise test view; the constructor only calls
 * InitializeComponent, which builds the controls from the matching XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseAdditionalAsLeft
{
    /// <summary>
    /// Interaction logic for PhotometricNoiseAdditionalAsLeftTestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoiseAdditionalAsLeftTestActivityView
    {
        #region Construction and Destruction

        public PhotometricNoiseAdditionalAsLeftTestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
