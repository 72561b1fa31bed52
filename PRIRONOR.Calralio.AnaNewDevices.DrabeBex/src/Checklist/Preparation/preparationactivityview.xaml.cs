namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    using System.Windows;
    using System.Windows.Markup;
    using Style.Controls;


    /// <summary>
    /// Interaction logic for PreparationActivityView.xaml
    /// This view shows the preparation of the checklist.
    /// </summary>
    public partial class PreparationActivityView : ActivityView
    {
        /// <summary>
        /// View for the preparation activity; layout lives in the XAML.
        /// </summary>
        public PreparationActivityView()
        {
            this.InitializeComponent();
        }
    }
}
