/*
 * Code-behind for the 2A photometric noise test view; its constructor just calls
 * InitializeComponent to build the controls declared in the matching XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise2A
{
    /// <summary>
    /// Interaction logic for PhotometricNoise2ATestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoise2ATestActivityView
    {
        #region Construction and Destruction

        public PhotometricNoise2ATestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
