/*
 * Cellula serial-number activity. It gives the base activity the Cellula serial-number property
 * address, marks the device as the main device, and wraps values in the 11-character Cellula
 * property. The serial number held in Core's device context is offered as the default.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.SerialNumber
{
	public class SerialNumberActivity : SerialNumberBaseActivity
	{
		public SerialNumberActivity(ICore core, IDeviceCommunication deviceCommunication, Record.IRecordService recordService, IArmService armService) : base(core, deviceCommunication, recordService, armService)
		{
		}

		protected override string PropertyAddress => CellulaConstants.SerialNumberPropertyAddress;

		protected override bool IsMainDevice => true;

		protected override DeviceBaseProperty GetSerialNumberProperty(string propertyName, string defaultValue, string currentValue)
		{
			return new CellulaSerialNumberProperty(propertyName, defaultValue, currentValue);
		}

		public override Task<string> GetDefaultValue(CancellationToken cancellationToken)
		{
			// Completes synchronously and does not use the cancellation token.
			return Task.FromResult(Core.Context.DsmDevice.SerialNumber);
		}
	}
}
