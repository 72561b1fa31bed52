/*
 * Code-behind for the eccentricity adjustment view: the constructor only loads the XAML layout
 * through InitializeComponent and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public partial class EccentricityAdjustmentBaseActivityView : ActivityView
    {
        #region Construction and destruction     

        public EccentricityAdjustmentBaseActivityView()
        {
            this.InitializeComponent();
        }

        #endregion        
    }
}
