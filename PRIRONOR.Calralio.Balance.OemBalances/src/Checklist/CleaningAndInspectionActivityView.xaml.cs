/*
 * Code-behind for the cleaning and inspection view; it only loads its markup through
 * InitializeComponent.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.Checklist
{
    using System.Windows.Controls;

    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// Interaction logic for CleaningAndInspectionActivityView.xaml
    /// </summary>
    public partial class CleaningAndInspectionActivityView : ActivityView
    {
        public CleaningAndInspectionActivityView()
        {
            this.InitializeComponent();
        }
    }
}
