/*
 * Holds one BalanceData instance and, once InitializeData has initialized it and subscribed to it,
 * re-raises its changes as changes of the tool itself.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public class BalanceServiceTool : ObservableObject, IBalanceServiceTool
    {
        private BalanceData _balanceData = new BalanceData();
        public BalanceData BalanceData
        {
            get { return _balanceData; }
        }

        public void InitializeData()
        {
            _balanceData.InitializeData();
            _balanceData.PropertyChanged += Data_PropertyChanged;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Listeners receive the fixed property name Data_PropertyChanged, not the name the
            // data reported.
            RaisePropertyChanged("Data_PropertyChanged");
        }
    }
}
