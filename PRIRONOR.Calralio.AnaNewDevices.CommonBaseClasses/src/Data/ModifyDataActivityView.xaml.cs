using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Interaction logic for ModifyDataActivityView.xaml
    /// </summary>
    public partial class ModifyDataActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyDataActivityView"/> class.
        /// </summary>
        public ModifyDataActivityView()
        {
            // Loads the XAML; the screen itself is an empty ActivityView.
            InitializeComponent();
        }
    }
}
