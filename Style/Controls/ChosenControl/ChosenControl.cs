using System.Windows.Controls;

namespace PRIRONOR.Calralio.Style.Controls.ChosenControl
{
    /// <summary>
    /// A drop-down from which the user chooses one item (e.g. a unit).
    /// </summary>
    public class ChosenControl : ComboBox
    {
    }
}
