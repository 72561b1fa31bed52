/*
 * Code-behind for the preparation activity view that only loads its XAML-defined content when
 * constructed.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.Preparation
{
    using Style.Controls;

    /// <summary>
    /// Interaction logic for PreparationBaseActivityView.xaml
    /// </summary>
    public partial class PreparationBaseActivityView : ActivityView
    {
        public PreparationBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
