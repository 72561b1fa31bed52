/*
 * Code-behind for the sample holder test view; the constructor only calls InitializeComponent to
 * build the controls declared in the XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SampleHolder
{
    /// <summary>
    /// Interaction logic for SampleHolderTestActivityView.xaml
    /// </summary>
    public partial class SampleHolderTestActivityView
    {
        #region Construction and Destruction

        public SampleHolderTestActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
