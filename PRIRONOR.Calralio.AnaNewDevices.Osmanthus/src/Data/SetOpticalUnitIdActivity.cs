/*
 * Reads the optical unit ID from the device during initialization, wraps it in an editable
 * property and then resets the step to its initializing state. If reading fails for any reason, an
 * empty property is still built, so later calls find one, and the step is marked as failed.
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
    /// <summary>
    /// Step that edits the optical unit ID. The device reading serves as both default and current
    /// value, since no other source exists.
    /// </summary>
    public class SetOpticalUnitIdActivity : ModifyDataActivity
    {
        public override string Name => OsmanthusText.SetOpticalUnitIdTitle;
        public override string PropertyName => OsmanthusText.OpticalUnitId;
        protected override string PropertyAddress => OsmanthusConstants.OpticalUntiIdPropertyAddress;

        protected override string RecordKeyPropertyName => "Osmanthus:OpticalUnitId";

        public SetOpticalUnitIdActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // A non-string device value throws here and goes to the error branch, while a null
                // reading passes the cast as null.
                var currentValue = (string)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
                var property = new OpticalUnitIdProperty(PropertyName, currentValue, currentValue);
                SingleStringProperty = new SingleStringProperty(property);
                // Reset runs only after SingleStringProperty is assigned, because it calls into
                // that object.
                Reset();
            }
            catch (Exception)
            {
                OpticalUnitIdProperty property = new OpticalUnitIdProperty(PropertyName, string.Empty, string.Empty);
                SingleStringProperty = new SingleStringProperty(property);
                // Reset is not called here, so the Error state is not overwritten by Initializing.
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }

        public override void Reset()
        {
            SingleStringProperty.Reset();
            State = ModifyDataState.Initializing;
        }
    }
}
