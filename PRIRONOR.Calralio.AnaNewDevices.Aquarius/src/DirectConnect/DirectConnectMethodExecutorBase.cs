/*
 * Extends the Aquarius method executor with an abort path that pulls every result file of the
 * aborted method from the device's Results file system into the certificate temp folder. Each file
 * is renamed after the current test type, keeping its extension. When there is more than one
 * result, the files go into a subfolder named after the test type. The path of the XML result is
 * recorded in ResultFilename relative to the temp folder.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Logging;
    using PRIRONOR.Calralio.Record;
    using ServiceInterface;
    using ILogger = PRIRONOR.Calralio.Logging.ILogger;

    public class DirectConnectMethodExecutorBase : MethodExecutorBase
    {
        private static readonly ILogger Logger = new Logger();

        public DirectConnectMethodExecutorBase(
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) : base(core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// A null method is ignored and nothing is pulled.
        /// </summary>
        protected override async Task AbortMethod(IMethod method, IDeviceCommunication deviceCommunication, CancellationToken cancellationToken)
        {
            if (method != null)
            {
                // Materialised once so that the count can be used in the loop when choosing
                // between a flat layout and a subfolder.
                var results = method.GetResults().ToArray();
                var path = CommonBaseConstants.CertificateTempPath;

                Logger.Debug($"Total files: {results.Length}");

                foreach (var result in results)
                {
                    Logger.Debug(result.FileName);
                    var sourceFilename = result.FileName;
                    var targetDirectory = path;
                    // For example, with TestType T and source "x.xml" the target name is "T.xml".
                    // Files with different extensions keep distinct names.
                    var targetFilename = $"{TestType.ToString()}{Path.GetExtension(sourceFilename)}";

                    // DDrive method contains 2 new files, just backup it
                    if (results.Length > 1)
                    {
                        targetDirectory = Path.Combine(path, TestType.ToString());
                    }

                    // This is a substring test, so any name containing ".xml" qualifies. With two
                    // results, ResultFilename becomes "T\T.xml", relative to the temp folder. If
                    // several names match, the last one wins.
                    if (!string.IsNullOrEmpty(sourceFilename) && sourceFilename.Contains(".xml"))
                    {
                        ResultFilename = results.Length > 1 ? Path.Combine(TestType.ToString(), targetFilename) : targetFilename;
                    }

                    Logger.Debug($"Start pull Filename from device: {result.FileName}");
                    // The folder is created on demand, because the per-test subfolder may not
                    // exist yet.
                    if (!Directory.Exists(targetDirectory))
                    {
                        Directory.CreateDirectory(targetDirectory);
                    }

                    var destFileName = Path.Combine(targetDirectory, targetFilename);
                    await deviceCommunication.PullFile(cancellationToken, DeviceFileSystem.Results, result.FileName, destFileName);
                    Logger.Debug($"Finish pull {result.FileName}");
                }
            }
        }
    }
}
