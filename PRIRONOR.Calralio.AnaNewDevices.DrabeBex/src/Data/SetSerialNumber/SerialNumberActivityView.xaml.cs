/*
 * Page code-behind; its constructor only builds the layout defined in the markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.SetSerialNumber
{
    /// <summary>
    /// The view of <see cref="SerialNumberActivityViewModel"/>.
    /// </summary>
    public partial class SerialNumberActivityView : ActivityView
    {
        public SerialNumberActivityView()
        {
            // Named elements from the markup exist only after this call.
            InitializeComponent();
        }
    }
}
