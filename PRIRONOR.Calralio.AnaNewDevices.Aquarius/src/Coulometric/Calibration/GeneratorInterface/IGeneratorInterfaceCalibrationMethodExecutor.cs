/*
 * Declares an asynchronous calibration run that takes the test type, configuration file paths,
 * module data and multimeter data. Unlike the DSens executor, it takes no resistor box data.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    public interface IGeneratorInterfaceCalibrationMethodExecutor : IMethodExecutorBase, IUniqueExtension
    {
        /// <summary>
        /// Returns a non-generic Task, so results are not passed back through the return value; the
        /// cancellation token is the last parameter.
        /// </summary>
        System.Threading.Tasks.Task ExecuteMethod(
            AquariusTest testType,
            List<string> configFileFullPathList,
            IModuleData moduleData,
            MultiMeterData multiMeterData,
            CancellationToken cancellationToken);
    }
}
