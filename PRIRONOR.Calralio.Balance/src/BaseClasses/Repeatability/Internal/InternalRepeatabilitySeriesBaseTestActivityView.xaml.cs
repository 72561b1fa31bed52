/*
 * Loads the XAML layout of the series repeatability view through InitializeComponent in its
 * parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public partial class InternalRepeatabilitySeriesBaseTestActivityView
    {
        public InternalRepeatabilitySeriesBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
