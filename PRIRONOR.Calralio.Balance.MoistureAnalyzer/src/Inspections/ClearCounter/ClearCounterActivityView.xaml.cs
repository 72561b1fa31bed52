/*
 * Loads the markup-defined layout of the clear-counter activity screen; the constructor does
 * nothing beyond InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter
{
    public partial class ClearCounterActivityView : ActivityView
    {
        #region Constructors

        public ClearCounterActivityView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
