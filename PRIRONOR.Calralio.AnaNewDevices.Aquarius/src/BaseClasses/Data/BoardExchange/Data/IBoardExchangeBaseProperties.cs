/*
 * Describes one named property in a board exchange through four string device properties,
 * DsmValue, ActualValue, FactoryValue and NewValue. It also gives the factory value to use if
 * exchanged and an initial-validity flag.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public interface IBoardExchangeBaseProperties : IUniqueExtension
    {
        string PropertyName { get; }
        SingleStringBaseDeviceProperty DsmValue { get; }
        SingleStringBaseDeviceProperty ActualValue { get; }
        SingleStringBaseDeviceProperty FactoryValue { get; }
        SingleStringBaseDeviceProperty NewValue { get; }

        string FactoryValueIfExchanged { get; }
        bool IsInitialDataValid { get; }
    }
}
