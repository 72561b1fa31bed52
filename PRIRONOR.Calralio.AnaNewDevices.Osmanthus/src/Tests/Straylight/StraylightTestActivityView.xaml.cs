/*
 * Code-behind for the straylight test view; the constructor only calls InitializeComponent to
 * build the controls declared in the XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Straylight
{
    /// <summary>
    /// Interaction logic for StraylightTestActivityView.xaml
    /// </summary>
    public partial class StraylightTestActivityView
    {
        #region Construction and Destruction

        public StraylightTestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
