/*
 * Abstract data-modifying activity for loading a model type, whose Reset clears the single string
 * property and returns to the Editing state.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType
{
	public abstract class LoadModelTypeBaseActivity : ModifyDataActivity
	{
		public LoadModelTypeBaseActivity(ICore core, DeviceCommunication.IDeviceCommunication deviceCommunication, IRecordService recordService) :
			base(core, deviceCommunication, recordService)
		{}

		public override void Reset()
		{
			// Reset only clears the local value and state. Nothing is sent to the device here.
			SingleStringProperty.Reset();
			State = ModifyDataState.Editing;
		}
	}
}
