/*
 * Workflow copy of the dSens adjustment view and view model. The view model adds nothing to
 * DSensorAdjustmentBaseActivityViewModel.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor.Workflow
{
    /// <summary>
    /// Interaction logic for DSensorAdjustmentActivityView.xaml
    /// </summary>
    public partial class DSensorAdjustmentActivityView : UserControl
    {
        public DSensorAdjustmentActivityView()
        {
            this.InitializeComponent();
        }
    }

    public class DSensorAdjustmentActivityViewModel : BaseClasses.Adjustment.DSensor.DSensorAdjustmentBaseActivityViewModel
    {
        /// <summary>
        /// In this namespace the parameter type resolves to the Workflow DSensorAdjustmentActivity,
        /// so each view model accepts only the activity from its own namespace.
        /// </summary>
        public DSensorAdjustmentActivityViewModel(DSensorAdjustmentActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
