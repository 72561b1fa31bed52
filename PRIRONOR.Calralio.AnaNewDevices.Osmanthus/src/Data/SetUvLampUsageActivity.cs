/*
 * Lets the user set the lamp usage, counted in flashes. During initialization it reads the integer
 * at the same address and record key as the reset activity and wraps it in a flashes-specific
 * string property. The same reading is passed as both the new and the current value, so editing
 * starts from the value the device holds. A failed read installs an empty property and sets the
 * error state.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class SetUvLampUsageActivity : ModifyDataActivity
    {
        public override string Name => OsmanthusText.SetLampUsageTitle;
        public override string PropertyName => OsmanthusText.LampUsage + " " + OsmanthusText.UnitFlashesWithBrakets;
        protected override string PropertyAddress => OsmanthusConstants.LampUsagePropertyAddress;

        protected override string RecordKeyPropertyName => "Osmanthus:LampUsagePropertyName";

        /// <summary>
        /// Marks the property value as an integer for the base class.
        /// </summary>
        public SetUvLampUsageActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService) =>
            ValueIsInteger = true;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // Unboxing to int throws on any other type, which sends control to the catch.
                var properyValue = ((int)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress));
                var newValue = properyValue.ToString();
                var currentValue = properyValue.ToString();

                var property = new LampUsagePropertyFlashes(PropertyName, newValue, currentValue);
                SingleStringProperty = new SingleStringProperty(property  );
                Reset();
            }
            catch (Exception)
            {
                LampUsagePropertyFlashes property = new LampUsagePropertyFlashes(PropertyName, string.Empty, string.Empty);
                SingleStringProperty = new SingleStringProperty(property);
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }

        /// <summary>
        /// Restores the property's values and sets the state back to Initializing without reading
        /// the device again.
        /// </summary>
        public override void Reset()
        {
            SingleStringProperty.Reset();
            State = ModifyDataState.Initializing;
        }
    }
}
