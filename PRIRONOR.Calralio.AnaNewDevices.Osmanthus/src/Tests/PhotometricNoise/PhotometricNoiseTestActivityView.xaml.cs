/*
 * Code-behind for the photometric noise test view: the constructor only runs InitializeComponent,
 * which builds the controls declared in the paired XAML file.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoise
{
    /// <summary>
    /// Interaction logic for PhotometricNoiseTestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoiseTestActivityView
    {
        #region Construction and Destruction

        public PhotometricNoiseTestActivityView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
