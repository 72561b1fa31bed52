/*
 * Code-behind for the conductivity temperature input view. The constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityTempInput
{
    public partial class ConductivityTempInputBaseActivityView : UserControl
    {
        #region Lifetime

        public ConductivityTempInputBaseActivityView()
        {
            InitializeComponent();
        }

        #endregion        
    }
}
