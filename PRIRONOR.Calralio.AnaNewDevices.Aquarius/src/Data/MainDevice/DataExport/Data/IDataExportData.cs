/*
 * Describes the data gathered for an export: instrument details, devices, property lists to
 * export, adjustment and counter data, and service dates. Initialize and GetData are both
 * asynchronous and take a cancellation token, and all lists are read-only to callers.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using ServiceInterface;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport.Data
{
    public interface IDataExportData : IUniqueExtension
    {
        IInstrumentInfo InstrumentInfo { get; }

        IAquariusDevices AquariusDevices { get; }

        IReadOnlyList<IDevicePropertiesList> PropertiesToExport { get; }

        IReadOnlyList<IDevicePropertiesList> AdjustmentData { get; }

        /// <summary>
        /// A read-only list of module types, exposed separately from the AdjustmentData property
        /// lists.
        /// </summary>
        IReadOnlyList<ModuleType> AdjustmentDataModuleTypes { get; }

        IReadOnlyList<IDevicePropertiesList> CountersData { get; }

        DateTime LastServiceDate { get; }

        DateTime NextServiceDate { get; }

        /// <summary>
        /// Initialize and GetData return plain Tasks, so any loaded data has to be read back
        /// through the properties above.
        /// </summary>
        Task Initialize(CancellationToken cancellationToken);

        Task GetData(CancellationToken cancellationToken);
    }
}
