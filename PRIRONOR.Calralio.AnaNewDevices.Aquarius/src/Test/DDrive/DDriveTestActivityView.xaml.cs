/*
 * Code-behind for the DDrive test WPF view; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    /// <summary>
    /// Interaction logic for DDriveTestActivityView.xaml
    /// </summary>
    public partial class DDriveTestActivityView : UserControl
    {
        #region Constructor

        public DDriveTestActivityView()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
