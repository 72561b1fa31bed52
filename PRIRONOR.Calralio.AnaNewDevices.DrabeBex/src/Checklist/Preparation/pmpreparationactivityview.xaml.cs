namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    
    
    /// <summary>
    /// Interaction logic for PmPreparationActivityView.xaml
    /// This view shows the preparation of the preventive maintenance checklist.
    /// </summary>
    public partial class PmPreparationActivityView : UserControl
    {
        /// <summary>
        /// View for the preventive maintenance preparation; layout lives in the XAML.
        /// </summary>
        public PmPreparationActivityView()
        {
            this.InitializeComponent();
        }
    }
}
