/*
 * Base checklist activity for devices that also holds the core connection object and a device
 * communication channel for subclasses. Its constructor rejects null checklist items, core or
 * communication. Finish is reached only once the checklist is ready to finish. It first reconnects
 * to the device when the core reports a connection, then hands over to the workflow base Finish.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.MultipleChecklist;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist
{
	public abstract class MultipleChecklistBaseActivity : WorkflowMultipleChecklistBaseActivity
	{
		private readonly ICore _core;
		private readonly IDeviceCommunication _deviceCommunication;

		protected ICore Core => _core;
		protected IDeviceCommunication DeviceCommunication => _deviceCommunication;

		/// <summary>
		/// The checklist items reach the base constructor before the null check below runs, so the
		/// base sees them first.
		/// </summary>
		public MultipleChecklistBaseActivity(IMultipleBaseChecklist checklistItems, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
			: base(checklistItems, recordService, null)
		{
			if (checklistItems == null)
			{
				throw new ArgumentNullException(nameof(checklistItems));
			}

			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}

			if (deviceCommunication == null)
			{
				throw new ArgumentNullException(nameof(deviceCommunication));
			}

			_core = core;
			_deviceCommunication = deviceCommunication;
		}

		public override async Task Finish()
		{
			// Finish is valid only in ReadyToFinish, because the state is changed temporarily
			// below and then restored to that value.
			if (State != ChecklistActivityState.ReadyToFinish)
			{
				// Must never get here
				throw new InvalidOperationException();
			}

			try
			{
				// The reconnect is skipped when the core is not connected, so an offline finish
				// goes straight to the base Finish.
				if (_core.CoreState == CoreState.Connected)
				{
					// Reconnecting is shown only while the reconnect call is awaited.
					State = ChecklistActivityState.Reconnecting;
					await _deviceCommunication.ReconnectAsync(CancellationTokenSource.Token);
				}
			}
			catch
			{
				// ignored
			}
			finally
			{
				// ReadyToFinish is restored whether the reconnect succeeded, failed or was
				// cancelled, so the base Finish below always runs in the expected state.
				State = ChecklistActivityState.ReadyToFinish;
			}

			await base.Finish();
		}
	}
}
