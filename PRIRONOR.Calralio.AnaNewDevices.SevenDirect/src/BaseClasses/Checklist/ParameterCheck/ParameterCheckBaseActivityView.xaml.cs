/*
 * Code-behind for the parameter check view; the constructor only loads the XAML content through
 * InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck
{
    using System.Windows;
    using System.Windows.Controls;
    using Style.Controls;

    /// <summary>
    /// Interaktionslogik für ParameterCheckBaseActivityView.xaml
    /// </summary>
    public partial class ParameterCheckBaseActivityView : UserControl
    {
        #region Constructor
        public ParameterCheckBaseActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
