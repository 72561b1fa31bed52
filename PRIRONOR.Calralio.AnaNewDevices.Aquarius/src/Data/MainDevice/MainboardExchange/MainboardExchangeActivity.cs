/*
 * Main board exchange step built on the shared board-exchange activity. It sets the two base flags
 * CheckCurrentModelType and UpdateFactoryValues to false, and after the base property update it
 * disconnects the core from the device. All other behaviour comes from BoardExchangeBaseActivity.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.MainboardExchange
{
	public class MainboardExchangeActivity : BoardExchangeBaseActivity
	{
		private readonly ICore _core;


		protected override bool CheckCurrentModelType
		{
			get { return false; }
		}


		protected override bool UpdateFactoryValues
		{
			get { return false; }
		}


		public override string ActivityNameTextId
		{
			get { return "Aquarius:MainboardExchangeTitle"; }
		}


		public MainboardExchangeActivity(IMainboardExchangeData mainboardExchangeData, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) 
			: base(mainboardExchangeData, core, deviceCommunication, recordService, armService)
		{
			// Kept for the disconnect in UpdateProperties.
			_core = core;
		}


		protected override async Task UpdateProperties(CancellationToken cancellationToken)
		{
			await base.UpdateProperties(cancellationToken);
			// The disconnect waits until the base update has completed.
			await _core.DisconnectAsync(cancellationToken);
		}
	}
}
