using System;
using System.IO;
using System.Linq;
using System.Threading;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    /// <summary>
    /// The service tools' certificate files as the technician keeps them in the configuration data folder, and the
    /// steps an executor screen takes with them.
    /// </summary>
    internal static class ToolFiles
    {
        public const string Voltmeter = "CC281010C_Servicetool_voltmeter_X31502FH_2024_01_10.xml";
        public const string MeterKit = "SN1234_Servicetool_calibkit_meter_51302410_2024_01_10.xml";
        public const string ConductivityKit = "SN5678_Servicetool_calibkit_cond_ISFET_51302861_2024_01_10.xml";

        public static void WriteVoltmeter()
        {
            Write(Voltmeter, new ServiceToolRecord { pk = "Servicetool_voltmeter", tool_type = EServiceTool.eServiceTool_Voltmeter, serial_id = "CC281010C" });
        }

        /// <summary>
        /// A meter calibration kit with one NTC 30 kOhm and one Pt1000 resistor per given temperature point.
        /// </summary>
        public static void WriteMeterKit(params (decimal Ntc, decimal Pt1000)[] points)
        {
            var values = new ServiceValuesRecord[points.Length * 2];
            for (int i = 0; i < points.Length; i++)
            {
                values[i] = Resistor(EServiceTemperatureType.eServiceTemperatureType_NTC30KOM, points[i].Ntc);
                values[points.Length + i] = Resistor(EServiceTemperatureType.eServiceTemperatureType_PT1000, points[i].Pt1000);
            }

            Write(MeterKit, new ServiceToolRecord { pk = "Servicetool_calibkit_meter_51302410", tool_type = EServiceTool.eServiceTool_Temperature, table_values = values });
        }

        /// <summary>
        /// A conductivity calibration kit with resistors of the given values in Ohm.
        /// </summary>
        public static void WriteConductivityKit(params decimal[] ohms)
        {
            Write(ConductivityKit, new ServiceToolRecord
            {
                pk = "Servicetool_calibkit_cond_ISFET_51302861",
                tool_type = EServiceTool.eServiceTool_Resistance,
                table_values = ohms.Select(ohm => new ServiceValuesRecord { nominal_value = (decfloat)ohm, certified_value = (decfloat)ohm, unit = EServiceResistorUnit.eServiceResistorUnit_Ohm }).ToArray()
            });
        }

        public static byte[] Read(string fileName)
        {
            return File.ReadAllBytes(Path.Combine(CommonBaseConstants.ConfigDataPath, fileName));
        }

        /// <summary>
        /// Picks the tool file as the screen's file dialog does and starts the method.
        /// </summary>
        public static void Select(ExecutorBaseActivity activity, string fileName)
        {
            activity.FileName = fileName;
            activity.FullFileName = Path.Combine(CommonBaseConstants.ConfigDataPath, fileName);
        }

        /// <summary>
        /// Waits until the executor has read the method's result, or given up on it.
        /// </summary>
        public static void WaitForMethod(ExecutorBaseActivity activity)
        {
            // The run has ended once the state left the steps before and during the method, and a
            // finished method has its result.
            var running = new[]
            {
                AnaSevenExecutorState.ReadyState, AnaSevenExecutorState.InitializeState, AnaSevenExecutorState.SelectConfigFileState,
                AnaSevenExecutorState.OpenConfigFile, AnaSevenExecutorState.ReadyToStartState, AnaSevenExecutorState.OpenAndSendConfigFileState,
                AnaSevenExecutorState.RunningState, AnaSevenExecutorState.ReadingResultState,
            };
            Assert.True(SpinWait.SpinUntil(() => !running.Contains(activity.AnaSevenExecutorState)
                                                 && (activity.AnaSevenExecutorState != AnaSevenExecutorState.MethodFinishedState
                                                     || activity.Result != ExecutorResult.NotAvailable), 30000));
        }

        private static ServiceValuesRecord Resistor(EServiceTemperatureType type, decimal kiloOhm)
        {
            return new ServiceValuesRecord { resistor_type = type, nominal_value = (decfloat)kiloOhm, certified_value = (decfloat)kiloOhm, unit = EServiceResistorUnit.eServiceResistorUnit_kOhm };
        }

        private static void Write(string fileName, ServiceToolRecord record)
        {
            record.certificate_date = DateTime.Today.AddMonths(-1);
            record.expired_date = DateTime.Today.AddYears(1);
            Directory.CreateDirectory(CommonBaseConstants.ConfigDataPath);
            PdkDbUtility.SavePdkDb(new pdkdb { resources = new object[] { record } }, Path.Combine(CommonBaseConstants.ConfigDataPath, fileName));
        }
    }
}
