/*
 * Builds one editable property list per connected module of the subclass's ModuleType, checks
 * those modules against the ARM service, and writes one record per module when the activity
 * executes. OnInitializeAsync asks the module manager for module names and serial numbers and
 * wraps the first injected property list once per module before base initialization runs. If no
 * module is reported, it sets NoModuleError and the Error state, which the view model turns into a
 * no-module instruction. The two DSM checks query the module manager again at call time. Execute
 * raises completion only when the base leaves the state at ReadyToFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData
{
  /// <summary>
  /// ModifyModuleDataActivity
  /// </summary>
  public abstract class ModifyModuleDataBaseActivity : ModifyMultipleDataActivity
    {
        private readonly ICore _core;
        private readonly IRecordService _recordService;
        private readonly DSM.Arm.V1.IArmService _armService;
        private readonly IAquariusBaseModuleManager _moduleManager;
        /// <summary>
        /// Null until OnInitializeAsync assigns it, so PropertiesToModify and HasUnsavedData can
        /// only be used after initialization.
        /// </summary>
        private List<IDevicePropertiesList> _propertiesToModify;
        private readonly IDeviceProperties _devicePropertyList;

        /// <summary>
        /// Gets the properties which should be modified
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify
        {
            get
            {
                return this._propertiesToModify;
            }
        }

        /// <summary>
        /// Gets the ModuleType of this instance
        /// </summary>
        protected abstract ModuleType ModuleType { get; }

        /// <summary>
        /// Gets the flag that has unsaved data
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                // True as soon as any module's list has unsaved data, and false when there are no
                // module lists.
                return this.PropertiesToModify.Any(x => x.HasUnsavedData);
            }
        }

        /// <summary>
        /// Gets a value indicating whether no module is connected
        /// </summary>
        public bool NoModuleError { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="ModifyModuleDataBaseActivity"/> class
        /// </summary>
        public ModifyModuleDataBaseActivity(
          IDeviceProperties propertyList, 
          IAquariusBaseModuleManager moduleManager,
          ICore core, 
          IDeviceCommunication deviceCommunication, 
          IRecordService recordService, 
          DSM.Arm.V1.IArmService armService)
          : base(core, deviceCommunication, recordService, armService)
        {
            // Only moduleManager is checked here; the other arguments are stored or handed to the
            // base constructor as given.
            if (moduleManager == null)
            {
                throw new ArgumentNullException("moduleManager");
            }

            this._moduleManager = moduleManager;
            this._core = core;
            this._recordService = recordService;
            this._armService = armService;
            this._devicePropertyList = propertyList;
        }

        /// <summary>
        /// Initialzie the activity asynchronously.
        /// </summary>
        /// <param name="cancellationToken">the cancellation token for initialize operation.</param>
        /// <returns>the task for initialize operation.</returns>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The manager is initialized first so that the module query below runs against an
            // initialized manager.
            await this._moduleManager.Initialize(cancellationToken);

            var serialList = await this._moduleManager.GetModuleNamesAndSerialNumbersAsync(this.ModuleType, cancellationToken);
            var totalModules = serialList.Count;
            var count = 1;
            List<IDevicePropertiesList> propertyModuleList = new List<IDevicePropertiesList>();
            // Only the first entry of the injected properties is used as the template for every
            // module; when there is none, no lists are built even though modules may be reported.
            if (this._devicePropertyList.DeviceProperties.Count > 0)
            {
                foreach(var moduleData in serialList)
                {
                    // The index starts at 1 and rises per module: modules "A"/"S1" and "B"/"S2"
                    // give lists with indexes 1 and 2, named "A S1" and "B S2".
                    var list = new DevicePropertiesList(
                        ((IDevicePropertiesBaseList)this._devicePropertyList.DeviceProperties[0]).List, 
                        count++, 
                        moduleData);
                    list.Name = string.Format("{0} {1}", moduleData.Name, moduleData.SerialNumber);
                    propertyModuleList.Add(list);
                }
            }

            // set to modify module
            this._propertiesToModify = propertyModuleList;

            // The lists are assigned before this call, so base initialization already sees them
            // through PropertiesToModify.
            await base.OnInitializeAsync(cancellationToken);

            // Set after the base call, so Error is the state left when initialization ends;
            // totalModules counts modules even when no lists were built.
            if (totalModules == 0)
            {
                this.NoModuleError = true;
                this.State = ModifyMultipleDataState.Error;
            }
        }

        /// <summary>
        /// Executes all modules are in dsm or not.
        /// </summary>
        /// <param name="cancellationToken">the cancellation token for execute.</param>
        /// <returns>the result of check.</returns>
        protected override async Task<bool> AllModulesAreInDsm(CancellationToken cancellationToken)
        {
            var serialAndCountList = await this._moduleManager.GetModuleNamesAndSerialNumbersAsync(this.ModuleType, cancellationToken);

            foreach (var module in serialAndCountList)
            {
                // A module counts as missing from DSM when a lookup by its serial number returns
                // an empty array; the first such module returns false, and an empty module list
                // returns true.
                if ((await this._armService.GetDevicesAsync(module.SerialNumber)).Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Executes all modules have same customer id as eva or not.
        /// </summary>
        /// <param name="cancellationToken">the cancellation token for execute.</param>
        /// <returns>the result of check.</returns>
        protected override async Task<bool> AllModulesHaveSameCustomerIdAsEva(CancellationToken cancellationToken)
        {
            var serialAndCountList = await this._moduleManager.GetModuleNamesAndSerialNumbersAsync(this.ModuleType, cancellationToken);

            var modules = serialAndCountList;
            var customerId = this._core.Context.DsmDevice.DsmCustomer.Id;

            // One query fetches the customer's devices of both model types, and every module
            // serial is then matched against that result.
            var devices = await this._armService.GetDevicesByCustomerIdAndModelTypesAsync(
                customerId,
                new[] { "Titrator", "Accessories" },
                false);

            foreach(var module in modules)
            {
                // A module whose serial matches none of the customer's devices fails the check at
                // once; with no modules the result is true.
                if (devices.All(x => x.SerialNumber != module.SerialNumber))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <returns>the result of executing.</returns>
        public async override Task Execute()
        {
            await base.Execute();
            if (this.State == ModifyMultipleDataState.ReadyToFinish)
            {
                // Raised only when the base Execute has left the activity at ReadyToFinish, so a
                // Ready or Error pass does not complete it.
                this.RaiseCompleted();
            }
        }

        /// <summary>
        /// Creating the Record
        /// </summary>
        protected override async Task CreateRecord()
        {
            // Awaited by Execute: the records are written before it returns, and failures other
            // than the device lookup reach it.
            foreach(var propertyList in this._propertiesToModify)
            {
                Device newDevice;
                // Read on each iteration from the current context, so every lookup uses the
                // customer at that moment.
                var customerID = this._core.Context.DsmDevice.DsmCustomer.Id;
                try
                {
                    newDevice = await this._armService
                        .GetDeviceAsync(customerID, propertyList.ModuleData.SerialNumber);
                }
                catch
                {
                    // A failing lookup is treated the same as a missing device: this module gets
                    // no record and the loop goes on with the next one.
                    newDevice = null;
                }

                if (newDevice != null)
                {
                    // Each module gets its own record, started under the runtime type's full name
                    // and finished against the device found for that module.
                    this._recordService.StartRecord(this.GetType().FullName);

                    var record = new FormattedResult();
                    record.AppendTitle(new Title { Key = this.ActivityNameTextId });

                    // Every item must be a SingleStringBaseDeviceProperty, or the cast in the loop
                    // throws InvalidCastException; each one adds a parameter with its name key and
                    // new value.
                    foreach (SingleStringBaseDeviceProperty property in propertyList.List)
                    {
                        record.AppendParameter(new TranslatableParameter
                        {
                            Key = property.PropertyNameKey,
                            Value = property.NewValue
                        });
                    }

                    this._recordService.AppendPart(record);

                    this._recordService.FinishRecord(newDevice, null);
                }
            }
        }
    }
}
