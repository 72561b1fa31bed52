/*
 * Code-behind for the wear-and-spare-parts activity view; its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    /// <summary>
    /// The view of <see cref="WearAndSparePartsActivityViewModel"/>.
    /// </summary>
    public partial class WearAndSparePartsActivityView : ActivityView
    {
        public WearAndSparePartsActivityView()
        {
            InitializeComponent();
        }
    }
}
