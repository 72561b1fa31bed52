/*
 * Builds test specifications for the device selected in the core context. It fetches that device
 * from the ARM service, looks up its model's weighing configurations, and turns the chosen
 * configuration's repeatability, eccentricity, sensitivity or linearity section into a
 * specification object. Each public method follows the same order: fetch the device by the
 * context's DSM device id, call GetWeighingConfiguration, swap in a device from CreateNewDevice
 * when the fetched one has no model name, then read the section values. Endpoint failures reach
 * callers as DsmNoServiceException rather than EndpointNotFoundException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.ServiceModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Balance.Specification
{
	using DSM = PRIRONOR.Calralio.DSM.Arm.V1;

	/// <summary>
	/// Virtual methods let subclasses replace individual specifications, and the protected helpers
	/// and _manufacturer are shared with them.
	/// </summary>
	public class TestSpecificationProvider : ITestSpecificationProvider, ISharedExtension
	{
		/// <summary>
		/// Supplies Context.DsmDevice: its Id selects the device to fetch, and its ModelName is the
		/// fallback model for lookups and substituted devices.
		/// </summary>
		private readonly ICore _core;
		private readonly DSM.IArmService _armService;
		/// <summary>
		/// Manufacturer used for lookups and substituted devices whenever the fetched device has no
		/// usable model name.
		/// </summary>
		protected readonly string _manufacturer = "Synerex Toledo";

		/// <summary>
		/// Both dependencies are required; a null argument throws ArgumentNullException before any
		/// field is assigned.
		/// </summary>
		public TestSpecificationProvider(ICore core, DSM.IArmService armService)
		{
			if (core == null)
				throw new ArgumentNullException(nameof(core));

			if (armService == null)
				throw new ArgumentNullException(nameof(armService));

			_core = core;
			_armService = armService;
		}

		/// <summary>
		/// Returns a TestSpecification built directly from the fetched device. Unlike the other
		/// methods, it reads no weighing configuration and applies no model-name substitution.
		/// </summary>
		public async Task<ITestSpecification> GetSpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				return new TestSpecification(device);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				// Wraps the endpoint failure so callers see a DSM-specific error instead of the
				// WCF exception.
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Reads the repeatability section. minusFine takes RepRefWtValueFineRange and plusFine
		/// takes RepTolWtValuePlusFineRange, and the constructor receives minusFine before
		/// plusFine.
		/// </summary>
		public virtual async Task<IRepeatabilitySpecification> GetRepeatabilitySpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				var points = weighingConfiguration.Repeatability.Points;
				var referenceWeight = new Weighing.Weight(weighingConfiguration.Repeatability.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Repeatability.Tolerance);
				var plusFine = weighingConfiguration.Repeatability.RepTolWtValuePlusFineRange;
				var minusFine = weighingConfiguration.Repeatability.RepRefWtValueFineRange;

				// Only a null device or a null ModelName triggers the substitute. An empty
				// ModelName keeps the fetched device, even though GetWeighingConfiguration then
				// looked up the context's model instead.
				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				return new RepeatabilitySpecification(device, points, referenceWeight, tolerance, minusFine, plusFine);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Builds the low-load variant from the fine-range value, which becomes the reference
		/// weight. For example, fine range 50, Tolerance 0.1 and Points 10 give reference 50,
		/// tolerance 0.1 and 10 points. A null fine range gives reference 0, tolerance 0 and a
		/// point count of 0.
		/// </summary>
		public async Task<IRepeatabilitySpecification> GetRepeatabilityLowLoadSpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				var referenceWeight = new Weighing.Weight(weighingConfiguration.Repeatability.RepRefWtValueFineRange ?? 0);
				var tolerance = new Weighing.Weight((weighingConfiguration.Repeatability.RepRefWtValueFineRange == null) ? 0 : weighingConfiguration.Repeatability.Tolerance);
				var points = (weighingConfiguration.Repeatability.RepRefWtValueFineRange == null) ? 0 : weighingConfiguration.Repeatability.Points;
				var plusFine = weighingConfiguration.Repeatability.RepTolWtValuePlusFineRange;

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				return new RepeatabilitySpecification(device, points, referenceWeight, tolerance, plusFine);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Prefers the ABA-specific reference weight and plus tolerance, falling back to the
		/// general repeatability values when they are null. The plain tolerance always comes from
		/// the general Tolerance value.
		/// </summary>
		public async Task<IRepeatabilityAbaSpecification> GetRepeatabilityAbaSpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				var points = weighingConfiguration.Repeatability.Points;
				var referenceWeight = new Weighing.Weight(weighingConfiguration.Repeatability.Rep5ABARefWtValue ?? weighingConfiguration.Repeatability.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Repeatability.Tolerance);
				var toleranceAba = new Weighing.Weight(weighingConfiguration.Repeatability.Rep5ABATolWtValuePlus ?? weighingConfiguration. Repeatability.Tolerance);
				// A missing stabilisation time defaults to 20. The (int) cast truncates, so 12.7
				// becomes 12, and a value outside the int range throws OverflowException.
				var mcStabilization = weighingConfiguration.Repeatability.McStabilisationTimeValue ?? (decimal)20;

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				return new RepeatabilityAbaSpecification(device, points, referenceWeight, tolerance, toleranceAba, (int)mcStabilization);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Chooses the specification type by test. LevelSensitivityAxWindowMC yields a sensitivity
		/// specification. Every other value yields an ABA repeatability specification whose
		/// reference weight comes from GetReferenceWeight and whose other values match
		/// GetRepeatabilityAbaSpecification.
		/// </summary>
		public virtual async Task<ITestSpecification> GetTestSpecification(CancellationToken cancellationToken, SpecificationTest specificationTest)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);

				// The substitution runs before either constructor, so both branches receive the
				// replaced device.
				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				if (specificationTest == SpecificationTest.LevelSensitivityAxWindowMC)
				{
					return new SensitivitySpecification(device, GetReferenceWeight(weighingConfiguration, specificationTest), new Weighing.Weight(weighingConfiguration.Sensitivity.Tolerance), weighingConfiguration.Sensitivity.WeightClass);
				}

				return new RepeatabilityAbaSpecification(device, weighingConfiguration.Repeatability.Points, GetReferenceWeight(weighingConfiguration, specificationTest), new Weighing.Weight(weighingConfiguration.Repeatability.Tolerance), new Weighing.Weight(weighingConfiguration.Repeatability.Rep5ABATolWtValuePlus ?? weighingConfiguration.Repeatability.Tolerance), (int)(weighingConfiguration.Repeatability.McStabilisationTimeValue ?? (decimal)20));

			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Maps the test to the configuration value used as reference weight. AbaWindowMC prefers
		/// Rep5ABARefWtValue, RepeatabilityAbaMC uses Linearity.MaxCap, and
		/// LevelSensitivityAxWindowMC uses Capacity2 when set, otherwise
		/// Sensitivity.ReferenceWeight.
		/// </summary>
		private Weighing.Weight GetReferenceWeight(DSM.ConfigurationWeighing weighingConfiguration, SpecificationTest test)
		{
			if (test == SpecificationTest.RepeatabilityAbaWindowMC)
			{
				return new Weighing.Weight(weighingConfiguration.Repeatability.Rep5ABARefWtValue ?? weighingConfiguration.Repeatability.ReferenceWeight);
			}

			if (test == SpecificationTest.RepeatabilityAbaMC)
			{
				return new Weighing.Weight(weighingConfiguration.Linearity.MaxCap);
			}

			if (test == SpecificationTest.LevelSensitivityAxWindowMC)
			{
				return new Weighing.Weight(weighingConfiguration.Capacity2 ?? weighingConfiguration.Sensitivity.ReferenceWeight);
			}

			// Any test without its own case falls back to the general repeatability reference
			// weight.
			return new Weighing.Weight(weighingConfiguration.Repeatability.ReferenceWeight);
		}

		/// <summary>
		/// Eccentricity reference weight and tolerance come straight from the eccentricity section,
		/// with no fallbacks.
		/// </summary>
		public virtual async Task<IEccentricitySpecification> GetEccentricitySpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Eccentricity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Eccentricity.Tolerance);
				return new EccentricitySpecification(device, referenceWeight, tolerance);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Same values as GetEccentricitySpecification, plus the stabilisation time, which defaults
		/// to 20 and is truncated to int.
		/// </summary>
		public async Task<IMcEccentricitySpecification> GetMcEccentricitySpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				// The stabilisation time is taken from the repeatability section, not the
				// eccentricity section.
				var mcStabilization = weighingConfiguration.Repeatability.McStabilisationTimeValue ?? (decimal)20;

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Eccentricity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Eccentricity.Tolerance);
				return new McEccentricitySpecification(device, referenceWeight, tolerance, (int)mcStabilization);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Passes the sensitivity section's weight class through unchanged, alongside its reference
		/// weight and tolerance.
		/// </summary>
		public virtual async Task<ISensitivitySpecification> GetSensitivitySpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Sensitivity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Sensitivity.Tolerance);
				var sensitivityClass = weighingConfiguration.Sensitivity.WeightClass;

				return new SensitivitySpecification(device, referenceWeight, tolerance, sensitivityClass);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		public async Task<IMcSensitivityTestSpecification> GetMcSensitivityTestSpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				// Read from the repeatability section, although every other value of this
				// specification comes from the sensitivity section.
				var mcStabilization = weighingConfiguration.Repeatability.McStabilisationTimeValue ?? (decimal)20;

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Sensitivity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Sensitivity.Tolerance);
				var sensitivityClass = weighingConfiguration.Sensitivity.WeightClass;

				return new McSensitivityTestSpecification(device, referenceWeight, tolerance, sensitivityClass, (int)mcStabilization);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Besides reference weight and tolerance, passes the maximum capacity as a Weight and the
		/// Absolute flag from the linearity section.
		/// </summary>
		public virtual async Task<ILinearitySpecification> GetLinearitySpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Linearity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Linearity.Tolerance);
				var maxCap = new Weighing.Weight(weighingConfiguration.Linearity.MaxCap);
				var absolute = weighingConfiguration.Linearity.Absolute;
				return new LinearitySpecification(device, referenceWeight, tolerance, maxCap, absolute);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Linearity values as in GetLinearitySpecification, with the repeatability section's
		/// stabilisation time added (default 20, truncated to int).
		/// </summary>
		public async Task<IMcLinearityDifferentialSpecification> GetMcLinearityDifferentialSpecification(CancellationToken cancellationToken)
		{
			try
			{
				var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
				var weighingConfiguration = await GetWeighingConfiguration(device);
				var mcStabilization = weighingConfiguration.Repeatability.McStabilisationTimeValue ?? (decimal)20;

				if (device?.ModelName == null)
					device = CreateNewDevice(weighingConfiguration);

				var referenceWeight = new Weighing.Weight(weighingConfiguration.Linearity.ReferenceWeight);
				var tolerance = new Weighing.Weight(weighingConfiguration.Linearity.Tolerance);
				var maxCap = new Weighing.Weight(weighingConfiguration.Linearity.MaxCap);
				var absolute = weighingConfiguration.Linearity.Absolute;
				return new McLinearityDifferentialSpecification(device, referenceWeight, tolerance, maxCap, absolute, (int)mcStabilization);
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Asks the service for every weighing configuration of a model and returns the last
		/// element of the returned array.
		/// </summary>
		protected async Task<DSM.ConfigurationWeighing> GetWeighingConfiguration(DSM.Device device)
		{
			try
			{
				DSM.ConfigurationWeighing[] weighingConfigurations;

				// A device with a non-empty model name is looked up by its own model and
				// manufacturer. A null device, null name or empty name falls back to the context's
				// model with the _manufacturer value.
				if (device?.ModelName?.Length > 0)
					weighingConfigurations = await _armService.GetModelWeighingConfigurationsAsync(device.ModelName, device.Manufacturer);
				else
					weighingConfigurations = await _armService.GetModelWeighingConfigurationsAsync(_core.Context.DsmDevice.ModelName, _manufacturer);

				// An empty result throws a plain Exception with the localized
				// NoTestSpecificationFound text, which the callers' catch blocks do not convert.
				if (weighingConfigurations.Length < 1)
					throw new Exception(Text.NoTestSpecificationFound);

				// Configurations are neither filtered nor sorted here, so the service's ordering
				// decides which one is used.
				return weighingConfigurations.Last();
			}
			catch (EndpointNotFoundException endpointNotFoundException)
			{
				// Callers catch only EndpointNotFoundException, so this DsmNoServiceException
				// passes through their handlers unchanged.
				throw new DsmNoServiceException(endpointNotFoundException);
			}
		}

		/// <summary>
		/// Builds an in-memory device for the context's model when the service returned none, or
		/// one without a model name. Serial number, building and customer id are set to empty
		/// strings. Only the four capacities, D1 to D4 and the unit of measure are copied from the
		/// configuration.
		/// </summary>
		protected DSM.Device CreateNewDevice(DSM.ConfigurationWeighing weighingConfiguration)
		{
			var device = new DSM.Device();
			device.ModelName = _core.Context.DsmDevice.ModelName;
			device.Manufacturer = _manufacturer;
			device.SerialNumber = "";
			device.Building = "";
			device.CustomerId = "";

			device.DeviceConfigurationWeighingData = new DSM.DeviceConfigurationWeighing();
			device.DeviceConfigurationWeighingData.Capacity1 = weighingConfiguration.Capacity1;
			device.DeviceConfigurationWeighingData.Capacity2 = weighingConfiguration.Capacity2;
			device.DeviceConfigurationWeighingData.Capacity3 = weighingConfiguration.Capacity3;
			device.DeviceConfigurationWeighingData.Capacity4 = weighingConfiguration.Capacity4;
			device.DeviceConfigurationWeighingData.D1 = weighingConfiguration.D1;
			device.DeviceConfigurationWeighingData.D2 = weighingConfiguration.D2;
			device.DeviceConfigurationWeighingData.D3 = weighingConfiguration.D3;
			device.DeviceConfigurationWeighingData.D4 = weighingConfiguration.D4;
			device.DeviceConfigurationWeighingData.UnitOfMeasure = weighingConfiguration.UnitOfMeasure;

			return device;
		}
	}
}
