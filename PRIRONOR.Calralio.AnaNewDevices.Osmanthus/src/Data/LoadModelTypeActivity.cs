/*
 * Reads the instrument type from the device during initialization and wraps it in an enum-backed
 * selection property. The property's default is chosen from the connected device's model name. The
 * base class provides the rest of the activity; this class supplies the address, record key, texts
 * and starting values. A failed read is not rethrown: it installs a fallback property and puts the
 * activity into its error state.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class LoadModelTypeActivity : LoadModelTypeBaseActivity
    {
        public override string Name => OsmanthusText.LoadModelTypeTitle;
        public override string PropertyName => OsmanthusText.ModelType;
        protected override string PropertyAddress => "Setup.Device.InstrumentType";
        protected override string RecordKeyPropertyName => "Activities:ModelType";

        public LoadModelTypeActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            try
            {
                var defaultModelType = Core.Context.DsmDevice.ModelName;
                // The cast throws if the device returns something other than a string, and that
                // exception is handled by the catch below.
                var currentModelType = (string)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
                // This is a reverse lookup for the enum key whose mapped name equals the device
                // model name. With no match, FirstOrDefault returns a default pair, so the key is
                // the enum's zero value.
                var defaultValue = OsmanthusConstants.OsmanthusModelType.FirstOrDefault(x => x.Value == defaultModelType).Key;
                var property = new ModelTypeProperty(PropertyName, defaultValue, currentModelType);
                SingleStringProperty = new SingleEnumProperty(property);
                Reset();
            }
            catch (Exception)
            {
                var property = new ModelTypeProperty(PropertyName, UvVisModelList.EasyUv, string.Empty);
                SingleStringProperty = new SingleEnumProperty(property);
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }
    }
}
