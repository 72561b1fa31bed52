using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;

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
