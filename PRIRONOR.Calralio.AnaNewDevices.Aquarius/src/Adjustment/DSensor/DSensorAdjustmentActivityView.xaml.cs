/*
 * Binds the dSens adjustment view to a view model that adds nothing to
 * DSensorAdjustmentBaseActivityViewModel, which builds the instructions from the activity's state.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor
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
        /// In this namespace the parameter type resolves to the non-workflow
        /// DSensorAdjustmentActivity, so the Workflow activity cannot be passed here.
        /// </summary>
        public DSensorAdjustmentActivityViewModel(DSensorAdjustmentActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
