/*
 * Exposes functional test tool data as a read-only list of properties that support multiple
 * validations, and produces a FunctionalTestToolDataInputRecord on request. Changes are signalled
 * through INotifyPropertyChanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    public interface IFunctionalTestToolsDataList : IServiceToolDataList, INotifyPropertyChanged, IUniqueExtension
    {
        IReadOnlyList<IMultipleValidatableProperty> PropertiesList { get; }

        FunctionalTestToolDataInputRecord GetFunctionalTestToolDataInputRecord();
    }
}
