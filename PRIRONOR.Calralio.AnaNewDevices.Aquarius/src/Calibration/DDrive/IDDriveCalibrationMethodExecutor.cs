/*
 * DDrive calibration executor that adds an ExecuteMethod overload taking MicrometerData before the
 * token, while the inherited overload without it remains, so implementers supply both.
 * INotifyPropertyChanged and IUniqueExtension already come through IMethodExecutorBase.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public interface IDDriveCalibrationMethodExecutor : IMethodExecutorBase, INotifyPropertyChanged, IUniqueExtension
    {
        Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, MicrometerData micrometerData, CancellationToken cancellationToken);
    }
}
