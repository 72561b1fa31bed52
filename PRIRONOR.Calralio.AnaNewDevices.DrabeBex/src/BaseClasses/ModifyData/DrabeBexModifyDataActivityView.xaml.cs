/*
 * Code-behind for the modify-data view: its constructor only loads the XAML-defined layout through
 * InitializeComponent and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData
{
    /// <summary>
    /// Interaction logic for DrabeBexModifyDataActivityView.xaml
    /// </summary>
    public partial class DrabeBexModifyDataActivityView : ActivityView
    {
        #region Constructors

        public DrabeBexModifyDataActivityView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
