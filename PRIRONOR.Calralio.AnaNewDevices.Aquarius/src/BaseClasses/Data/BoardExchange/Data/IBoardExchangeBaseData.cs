/*
 * Exposes a read-only set of device property lists for a board exchange, with flags for unsaved
 * data, errors and initial validity, plus a method that adds results to a FormattedResult.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Record;
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public interface IBoardExchangeBaseData : INotifyPropertyChanged, IUniqueExtension
    {
        IReadOnlyList<IDevicePropertiesBaseList> PropertiesList { get; }

        bool HasUnsavedData { get; }
        bool HasErrors { get; }
        bool IsInitialDataValid { get; }
        void AddResultsToRecord(FormattedResult formattedResult);
    }
}
