/*
 * Type data view code-behind; its constructor just loads the XAML-defined layout through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TypeData
{
    public partial class TypeDataActivityView : ActivityView
    {
        public TypeDataActivityView()
        {
            InitializeComponent();
        }
    }
}
