/*
 * Runs the dSens calibration method through the shared executor base and keeps the multimeter and
 * resistor box data that the result formatting needs. The public ExecuteMethod stores both tool
 * objects in fields, then delegates to the base's four-argument ExecuteMethod. GetFormattedResult
 * reads those fields, so it reflects the tools from the latest call and passes null before any
 * call has been made.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public class DSensCalibrationMethodExecutor : MethodExecutorBase, IDSensCalibrationMethodExecutor
    {
        protected MultiMeterData _multiMeterData;
        protected ResistorBoxData _resistorBoxData;

        public DSensCalibrationMethodExecutor(ICore core, IDeviceCommunication deviceCommunication,
            IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }

        public async Task ExecuteMethod(AquariusTest testType,
            List<string> configFileFullPathList,
            IModuleData moduleData, MultiMeterData multiMeterData,
            ResistorBoxData resistorBoxData, CancellationToken cancellationToken)
        {
            // Both tools are stored before the base run starts, so that GetFormattedResult sees
            // them whenever it is called afterwards.
            _multiMeterData = multiMeterData;
            _resistorBoxData = resistorBoxData;

            await ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath,
            string titratorSerialNumber)
        {
            // Uses the same helper as the activity's Excel export, so both build their result from
            // the same formatting of the file, serial number and tool data.
            return AquariusTableHelper.GetCalibrateDSensFormattedResult(fullPath, titratorSerialNumber, _multiMeterData,
                _resistorBoxData);
        }
    }
}
