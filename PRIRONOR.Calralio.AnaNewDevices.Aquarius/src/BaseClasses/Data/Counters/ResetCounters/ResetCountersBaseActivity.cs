using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System.Linq;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.ResetCounters
{
    /// <summary>
    /// Base activity class for resetting counter values in the device.
    /// </summary>
    public abstract class ResetCountersBaseActivity : ModifyCountersBaseActivity
    {
        /// <summary>
        /// Record service, used for record functionality.
        /// </summary>
        private readonly IRecordService _recordService;

        /// <summary>
        /// Gets the activity name (Not Localized yet!).
        /// </summary>
        /// <value>
        /// The name of the activity.
        /// </value>
        /// <remarks>
        /// Do not call this method until after activity is initialized, and during enter context phase so that bindings can propergate
        /// before method call.  Method does not get called until after context has already entered.  Setting value of the string in
        /// the method to an empty string is errant behavior since the the setting value in the class will not take place.
        /// </remarks>
        public override string ActivityNameTextId => "Aquarius:ClearCountersTitle";

        /// <summary>
        /// Initializes a new instance of the <see cref="ResetCountersBaseActivity" /> class.
        /// </summary>
        /// <param name="propertyList">list of device property lists</param>
        /// <param name="core">Aquarius specific core class.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="armService">ARM service for localization</param>
        protected ResetCountersBaseActivity(IDeviceProperties propertyList, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(propertyList, core, deviceCommunication, recordService, armService)
        {
            _recordService = recordService;
        }


        /// <summary>
        /// Gets the properties of the provided list that have been selected.
        /// </summary>
        /// <param name="propertiesList">List of properties.</param>
        /// <returns>
        /// The selected properties of propertiesList.
        /// </returns>
        protected override IReadOnlyList<SingleStringBaseDeviceProperty> GetPropertiesToModify(IDevicePropertiesBaseList propertiesList)
        {
            // Only the selected counters are written, and each is forced to "0". Any value typed
            // into one of them is overwritten here.
            var propertiesToModify = propertiesList.List.Where(x => x.Selected).ToList();

            foreach (var property in propertiesToModify)
            {
                property.NewValue = "0";
            }

            return propertiesToModify;
        }

        /// <summary>
        /// Creates and records a result that lists which counters were selected for clearing.
        /// </summary>
        protected override Task CreateRecord()
        {
            // Start record, need to do this for every record

            _recordService.StartRecord(GetType().FullName);

            // Create report
            var newRecord = new FormattedResult();

            // Append the activity's title.
            newRecord.AppendTitle(new Title { Key = ActivityNameTextId});

            // Every property list is recorded. Unselected counters are still listed, with No.
            foreach (var prop in PropertiesToModify.SelectMany(x => x.List))
            {
                var parameter = new TranslatableParameter
                {
                    Key = prop.PropertyNameKey,
                    Value = prop.Selected ? "Base:Yes" : "Base:No"
                };

                newRecord.AppendParameter(parameter);
            }

            _recordService.AppendPart(newRecord);

            // Used result part, so finish it.
            _recordService.FinishRecord();
            return Task.CompletedTask;
        }
    }
}
