using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    /// <summary>
    /// Handles executing the DSens Calibration with direct connections to Miracal.
    /// </summary>
    public class DirectConnectDSensCalibrationMethodExecutor : DSensCalibrationMethodExecutor, IDirectConnectDSensCalibrationMethodExecutor
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DirectConnectDSensCalibrationMethodExecutor"/> class.
        /// </summary>
        public DirectConnectDSensCalibrationMethodExecutor(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }

        #region calibration data generation
        /// <summary>
        /// Gets the FormattedResult for DSens Calibrations.
        /// </summary>
        /// <param name="testType">AquariusTest.</param>
        /// <param name="fullPath">string.</param>
        /// <param name="titratorSerialNumber">string.</param>
        /// <returns>Formatted Result.</returns>
        public override PRIRONOR.Calralio.Record.FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            // The multimeter and resistor box data come from the base executor's fields, so this
            // is only meaningful after the calibration run has filled them; the test type is not
            // passed on, so every test type gets the same DSens direct-connect result.
            return CustomerReportXmlGenerators.AquariusTableHelper.GetDirectConnectCalibrateDSensFormattedResult(fullPath, titratorSerialNumber, _multiMeterData, _resistorBoxData);
        }

        #endregion calibration data generation
    }
}
