using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.BalanceCalibration;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    ///<inheritdoc/>
    public interface IBalanceServiceTool : INotifyPropertyChanged, IUniqueExtension
    {
        ///<inheritdoc cref="BalanceData"/>
        BalanceData BalanceData { get; }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        void InitializeData();
    }
}
