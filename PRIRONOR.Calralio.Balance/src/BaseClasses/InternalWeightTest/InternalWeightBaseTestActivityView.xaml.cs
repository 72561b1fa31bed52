using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest
{
    /// <summary>
    /// Screen of the built-in weight tests: the commands that move the built-in weights.
    /// </summary>
    public partial class InternalWeightBaseTestActivityView : ActivityView
    {
        public InternalWeightBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
