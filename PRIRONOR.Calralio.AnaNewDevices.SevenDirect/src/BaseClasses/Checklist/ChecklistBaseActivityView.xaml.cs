/*
 * Code-behind for the checklist activity view; it only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    #region View
    
    public partial class ChecklistBaseActivityView : ActivityView
    {
        public ChecklistBaseActivityView()
        {
            InitializeComponent();
        }
    }

    #endregion
}
