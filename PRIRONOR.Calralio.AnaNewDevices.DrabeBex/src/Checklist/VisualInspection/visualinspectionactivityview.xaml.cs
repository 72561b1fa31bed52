namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using Style.Controls;
    
    
    /// <summary>
    /// Interaction logic for VisualInspectionActivityView.xaml
    /// This view shows the visual inspection of the checklist.
    /// </summary>
    public partial class VisualInspectionActivityView : ActivityView
    {
        
        /// <summary>
        /// View for the visual inspection activity; all layout lives in the XAML.
        /// </summary>
        public VisualInspectionActivityView()
        {
            this.InitializeComponent();
        }
    }
}
