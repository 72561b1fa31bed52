/*
 * Reads the device serial number once at initialization and wraps it in a string property for
 * editing. It then runs two checks against the ARM service: whether any device with that serial
 * exists, and whether the current DSM customer owns a Titrator or Accessories device with that
 * serial. Both results are exposed as change-notifying flags. If any step of initialization
 * throws, an empty property is installed and the activity finishes as Failed. CreateRecord writes
 * the new value to a record and, unless the subclass is a main device, attaches the ARM device
 * found for the serial read at initialization.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System;
using System.Linq;
using PRIRONOR.Calralio.DSM.Arm;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber
{
	public abstract class SerialNumberBaseActivity : ModifyDataActivity
	{
		/// <summary>
		/// Starts true, so no warning is shown before OnInitializeAsync has finished the ARM
		/// checks.
		/// </summary>
		private bool _modulesAreInDsm = true;
		private bool _modulesHaveSameCustomerIdAsEva = true;
		private readonly ICore _core;
		private string _serialNumber = string.Empty;
		private readonly IArmService _armService;
		private readonly IRecordService _recordService;

		public override string Name => AquariusText.LoadSerialNumberTitle;
		public override string PropertyName => AquariusText.SerialNumber;
		/// <summary>
		/// Used as the property name on the successful initialization path and as the record title
		/// key; the failure path uses PropertyName instead.
		/// </summary>
		protected override string RecordKeyPropertyName => "Aquarius:SerialNumber";
		/// <summary>
		/// A subclass that returns true gets a record finished without any ARM device lookup.
		/// </summary>
		protected virtual bool IsMainDevice => false;

		public bool ModulesAreInDsm
		{
			get { return _modulesAreInDsm; }
			private set
			{
				_modulesAreInDsm = value;
				RaisePropertyChanged("ModulesAreInDsm");
			}
		}

		public bool ModulesHaveSameCustomerIdAsEva
		{
			get { return _modulesHaveSameCustomerIdAsEva; }
			private set
			{
				_modulesHaveSameCustomerIdAsEva = value;
				RaisePropertyChanged("ModulesHaveSameCustomerIdAsEva");
			}
		}

		public SerialNumberBaseActivity(ICore core,
			IDeviceCommunication deviceCommunication,
			IRecordService recordService,
			IArmService armService)
			: base(core, deviceCommunication, recordService)
		{
			// Only armService is checked here; the other services go to the base constructor as
			// given.
			if (armService == null)
			{
				throw new ArgumentNullException(nameof(armService));
			}

			_core = core;
			_armService = armService;
			_recordService = recordService;
		}

		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
			await base.OnInitializeAsync(cancellationToken);
			try
			{
				// By default this reads the same address as the next line, so the default and
				// current values are equal unless a subclass overrides GetDefaultValue.
				var defaultValue = await GetDefaultValue(cancellationToken);
				// The cast throws if the device returns a non-string, which lands in the catch
				// below. The value is kept in _serialNumber because CreateRecord later looks the
				// device up with it.
				_serialNumber = (string) (await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress));
				var property = GetSerialNumberProperty(RecordKeyPropertyName, defaultValue, _serialNumber);
				SingleStringProperty = new SingleStringProperty(property);

				// Must come after SingleStringProperty is assigned, since Reset dereferences it;
				// it also puts State into Editing.
				Reset();
				// These checks run after State is already Editing, so an ARM failure still
				// replaces the property, marks the result Failed and finishes.
				bool result = await AllModulesAreInDsm(_serialNumber);

				ModulesAreInDsm = result;
				var checkCustomerIds = await AllModulesHaveSameCustomerIdAsEva(_serialNumber);
				ModulesHaveSameCustomerIdAsEva = checkCustomerIds;
			}
			catch (Exception e)
			{
				// The fallback property has empty default and current values and is keyed by the
				// display PropertyName.
				var defaultProperty = GetSerialNumberProperty(PropertyName, string.Empty, string.Empty);
				SingleStringProperty = new SingleStringProperty(defaultProperty);

				// The caught exception is not logged or rethrown; only Result and State report the
				// failure.
				Result = ExecutorResult.Failed;
				State = ModifyDataState.Finished;
			}
		}

		public override void Reset()
		{
			// Relies on SingleStringProperty being set; OnInitializeAsync assigns it before
			// calling Reset on both paths.
			SingleStringProperty.Reset();
			State = ModifyDataState.Editing;
		}

		public virtual async Task<string> GetDefaultValue(CancellationToken cancellationToken)
		{
			return (string) await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
		}

		protected virtual DeviceBaseProperty GetSerialNumberProperty(string propertyName, string defaultValue, string currentValue)
		{
			return new SerialNumberProperty(propertyName, defaultValue, currentValue);
		}

		/// <summary>
		/// Returns true when the ARM service returns one or more devices for the serial, and false
		/// on an empty array.
		/// </summary>
		private async Task<bool> AllModulesAreInDsm(string serialNumber)
		{
			var allDevicesWithSerial = await _armService.GetDevicesAsync(serialNumber);
			if(allDevicesWithSerial.Length == 0)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Example: if the customer's Titrator and Accessories devices have serials A and B, serial
		/// B gives true and C gives false. An empty module list gives false, because All is true
		/// for an empty sequence.
		/// </summary>
		private async Task<bool> AllModulesHaveSameCustomerIdAsEva(string serialNumber)
		{
			// An exception while reading the customer id propagates into the catch of
			// OnInitializeAsync.
			var customerId = _core.Context.DsmDevice.DsmCustomer.Id;
			var modules = await _armService.GetDevicesByCustomerIdAndModelTypesAsync(customerId, new string[] { "Titrator", "Accessories" }, false);
			if (modules.All(x => x.SerialNumber != serialNumber))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Because this is async void, the caller cannot await it. For that reason the ARM lookup
		/// is wrapped, so a failed lookup still ends with FinishRecord and a null device.
		/// </summary>
		protected override async void CreateRecord()
		{
			var format = new FormattedResult();
			format.AppendTitle(new Title { Key = RecordKeyPropertyName });
			format.AppendParameter(new Parameter { Key = RecordKeyLabelName, Value = SingleStringProperty.NewValue });

			_recordService.StartRecord(GetType().FullName);
			_recordService.AppendPart(format);
			if (IsMainDevice)
			{
				_recordService.FinishRecord(null);
				return;
			}
			// The device stays null if the lookup throws, and the record is still finished.
			Device device = null;
			try
			{
				var dsmCustomerId = _core.Context.DsmDevice.DsmCustomer.Id;
				// The lookup uses the serial read at initialization, not
				// SingleStringProperty.NewValue, which holds the value written into the record.
				device = await _armService.GetDeviceAsync(dsmCustomerId, _serialNumber);
			}
			catch
			{
				// ignored
			}
			_recordService.FinishRecord(device, null);
		}
	}
}
