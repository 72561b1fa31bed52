/*
 * Code-behind for the conductivity input view. Its only code is the constructor, which loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityInput
{
    public partial class ConductivityInputBaseActivityView : UserControl
    {
        #region Lifetime

        public ConductivityInputBaseActivityView()
        {
            InitializeComponent();
        }

        #endregion        
    }
}
