/*
 * Holds one named property's values for a board exchange as a read-only list, with error, unsaved
 * and initial-validity flags, a Reset, and a call returning the new factory property if exchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public interface IBoardExchangeData
    {
        bool HasErrors { get; }
        bool HasUnsavedData { get; }
        void Reset();
        string PropertyName { get; }
        IReadOnlyList<SingleStringBaseDeviceProperty> Properties { get; }
        bool IsInitialDataValid { get; }
        SingleStringBaseDeviceProperty GetNewFactoryDevicePropertyIfExchanged();
    }
}
