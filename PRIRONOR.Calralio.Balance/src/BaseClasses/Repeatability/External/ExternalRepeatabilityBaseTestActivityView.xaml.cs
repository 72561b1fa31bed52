/*
 * Code-behind for the external repeatability test view; it only builds the XAML-defined content on
 * top of ActivityView.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    /// <summary>
    /// Interaction logic for ExternalRepeatabilityBaseTestActivityView
    /// </summary>
    public partial class ExternalRepeatabilityBaseTestActivityView : Style.Controls.ActivityView
    {
        public ExternalRepeatabilityBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
