/*
 * Puts a board-exchange data object behind the shared IDevicePropertiesBaseList shape, adding its
 * own initial-validity flag.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public interface IBoardExchangeDevicePropertyList : IDevicePropertiesBaseList, INotifyPropertyChanged, IUniqueExtension
    {
        IBoardExchangeData BoardExchangeData { get; }
        bool IsInitialDataValid { get; }
    }
}
