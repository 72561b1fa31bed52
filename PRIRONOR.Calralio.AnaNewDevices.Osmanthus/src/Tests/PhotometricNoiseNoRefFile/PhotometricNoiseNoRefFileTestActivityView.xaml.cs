/*
 * Code-behind for the no-reference-file photometric noise test view; the constructor only calls
 * InitializeComponent to build the controls from its XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFile
{
    /// <summary>
    /// Interaction logic for PhotometricNoiseNoRefFileTestActivityView.xaml
    /// </summary>
    public partial class PhotometricNoiseNoRefFileTestActivityView
    {
        #region Construction and Destruction

        public PhotometricNoiseNoRefFileTestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
