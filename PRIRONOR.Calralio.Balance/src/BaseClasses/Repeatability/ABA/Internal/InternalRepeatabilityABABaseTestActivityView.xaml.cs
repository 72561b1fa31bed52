/*
 * Code-behind for the internal-weight ABA repeatability view; its constructor only loads the
 * XAML-defined layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{
    public partial class InternalRepeatabilityAbaBaseTestActivityView : ActivityView
    {
        public InternalRepeatabilityAbaBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
