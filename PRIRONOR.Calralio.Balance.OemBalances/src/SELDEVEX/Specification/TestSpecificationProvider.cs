/*
 * Builds SELDEVEX test and adjustment specifications, preferring the base provider and the ARM
 * device configuration. It falls back to values read from the connected balance when those fail.
 * Each public getter wraps one call. On failure it logs the message, loads a device through
 * GetDeviceById, asks the balance for a test or adjustment weight, and builds a specification with
 * a null tolerance. The repeatability getter is the exception: it turns EndpointNotFoundException
 * into DsmNoServiceException instead of falling back. GetDeviceById either queries ARM or builds a
 * Device from the balance's capacity.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification
{
    /// <inheritdoc cref="ITestSpecificationProvider" />
    public class TestSpecificationProvider : global::PRIRONOR.Calralio.Balance.Specification.TestSpecificationProvider, ITestSpecificationProvider
    {
        /// <summary>
        /// A static logger shared by all instances; fallbacks record only the exception message.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;
        private readonly IArmService _armService;
        private readonly IBalance _balance;


        /// <summary>
        /// The base constructor receives core and armService before these null checks run.
        /// </summary>
        public TestSpecificationProvider(ICore core, IArmService armService, IBalance balance) : base(core, armService)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (armService == null)
            {
                throw new ArgumentNullException(nameof(armService));
            }
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            _core = core;
            _armService = armService;
            _balance = balance;
        }


        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public new async Task<IRepeatabilitySpecification> GetRepeatabilityTestSpecification(CancellationToken cancellationToken)
        {
            try
            {
                // The device is looked up by the context's DSM device id; the configuration below
                // is read from it.
                var device = await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);

                var config = await GetWeighingConfiguration(device);
                var points = config.Repeatability.Points;
                var referenceWeight = new Weight(config.Repeatability.ReferenceWeight);
                var tolerance = new Weight(config.Repeatability.Tolerance);
                var repTolWtValuePlusFineRange = config.Repeatability.RepTolWtValuePlusFineRange;
                var repRefWtValueFineRange = config.Repeatability.RepRefWtValueFineRange;

                // When no device or no model name comes back, a device is built from the
                // configuration instead, so the specification always gets one.
                if (device?.ModelName == null)
                {
                    device = CreateNewDevice(config);
                }

                return new RepeatabilitySpecification(device, points, referenceWeight, tolerance, repRefWtValueFineRange, repTolWtValuePlusFineRange);
            }
            catch (EndpointNotFoundException ex)
            {
                // A missing ARM endpoint is rethrown as DsmNoServiceException and gets no
                // fallback. The specific catch must stay before the general one, or it would never
                // be reached.
                throw new DsmNoServiceException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetTestWeightAsync(cancellationToken);
                // The fallback uses 2 points, the balance's test weight, no tolerance and zero for
                // both fine-range values.
                return new RepeatabilitySpecification(device, 2, testWeight, null, 0m, 0m);
            }
        }

        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public new async Task<IEccentricitySpecification> GetEccentricityTestSpecification(CancellationToken cancellationToken)
        {
            try
            {
                // Any failure in the base eccentricity lookup, including service errors, ends in
                // the fallback below.
                return await base.GetEccentricitySpecification(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetTestWeightAsync(cancellationToken);
                return new EccentricitySpecification(device, testWeight, null);
            }
        }

        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public async Task<ISensitivitySpecification> GetSensitivityAdjustmentSpecification(CancellationToken cancellationToken)
        {
            try
            {
                // This differs from GetSensitivityTestSpecification only in the fallback, which
                // uses the balance's adjustment weight instead of its test weight.
                return await base.GetSensitivitySpecification(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetAdjustmentWeightAsync(cancellationToken);
                // The weight class comes from the device configuration, including a device built
                // from the balance, whose configuration sets no class.
                return new SensitivitySpecification(device, testWeight, null, device.DeviceConfigurationWeighingData.Class);
            }
        }

        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public async Task<ISensitivitySpecification> GetSensitivityTestSpecification(CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetSensitivitySpecification(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetTestWeightAsync(cancellationToken);
                return new SensitivitySpecification(device, testWeight, null, device.DeviceConfigurationWeighingData.Class);
            }
        }

        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public async Task<ILinearitySpecification> GetLinearityTestSpecification(CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetLinearitySpecification(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetTestWeightAsync(cancellationToken);
                // The fallback capacity is Capacity1 expressed in the device's unit of measure,
                // converted by UnitMethods.ToUnit.
                return new LinearitySpecification(device, testWeight, null, new Weight(device.DeviceConfigurationWeighingData.Capacity1, UnitMethods.ToUnit(device.DeviceConfigurationWeighingData.UnitOfMeasure)), false);
            }
        }

        /// <inheritdoc cref="ITestSpecificationProvider"/>
        public async Task<ILinearitySpecification> GetLinearityAdjustmentSpecification(CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetLinearitySpecification(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                var device = await GetDeviceById(_core.Context.DsmDevice.Id, cancellationToken);
                var testWeight = await _balance.GetAdjustmentWeightAsync(cancellationToken);
                // This is the same fallback as the linearity test, except that the weight comes
                // from GetAdjustmentWeightAsync.
                return new LinearitySpecification(device, testWeight, null, new Weight(device.DeviceConfigurationWeighingData.Capacity1, UnitMethods.ToUnit(device.DeviceConfigurationWeighingData.UnitOfMeasure)), false);
            }
        }


        /// <summary>
        /// The id only selects the path; the ARM query reads the id from the context again, which
        /// every caller passes anyway.
        /// </summary>
        private async Task<Device> GetDeviceById(long id, CancellationToken cancellationToken)
        {
            if (id > 0)
            {
                // Ids above zero count as registered DSM devices and are fetched from ARM.
                return await _armService.GetDeviceByIdAsync(_core.Context.DsmDevice.Id);
            }


            // Key carries the weight unit and Value the maximum capacity reported by the balance.
            var ewt = await _balance.GetBalanceMaxCapacityAndWeightUnitAsync(cancellationToken);
            var weightUnit = ewt.Key;
            var capacity = ewt.Value;
            var formattedCapacity = capacity.ToString(CultureInfo.InvariantCulture);
            var decimalPointIndex = formattedCapacity.IndexOf(".", StringComparison.Ordinal);
            // Counts the digits after the point in the invariant string. For example, 220.05 gives
            // "220.05", where the point is at index 3 and the length is 6, so 2 decimals and D1 =
            // 0.01. A capacity of 5000 has no point, so 0 decimals and D1 = 1.
            var decimals = decimalPointIndex < 0 ? 0 : formattedCapacity.Length - decimalPointIndex - 1;

            // The built device keeps the context's model name and the base's manufacturer, and
            // leaves the serial number, building and customer id empty.
            return new Device
            {
                ModelName = _core.Context.DsmDevice.ModelName,
                Manufacturer = _manufacturer,
                SerialNumber = "",
                Building = "",
                CustomerId = "",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing
                {
                    Capacity1 = capacity,
                    D1 = (decimal)(1 / Math.Pow(10, decimals)),
                    UnitOfMeasure = weightUnit
                }
            };
        }
    }
}
