/*
 * Code-behind for the visual checks and cleaning view; it only calls InitializeComponent to load
 * the XAML content.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using System.Windows;
    using System.Windows.Controls;
    using Style.Controls;

    public partial class VisualChecksAndCleaningBaseActivityView : UserControl
    {
        #region Constructor
        public VisualChecksAndCleaningBaseActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
