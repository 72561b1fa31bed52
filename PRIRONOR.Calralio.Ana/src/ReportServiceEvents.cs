/*
 * Records finished report files with the ARM service: each file is queued for upload and a service
 * event describing it is added. SendServiceEvents reads the report name from the device parameter
 * "ServiceEventResultReportName" and awaits CreateServiceEvent once per file, in order.
 * CreateServiceEvent logs and skips a file when a name is missing, when the file resolves outside
 * the output folder, or when it does not exist. Exceptions from the upload or event calls are
 * written to the console and rethrown, so a failing report stops the reports after it.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DSM;


namespace PRIRONOR.Calralio.Ana
{
    public class ReportServiceEvents
    {
        private readonly ICore _core;
        private readonly IArmService _armService;
        private Logger logger = new Logger();

        public ReportServiceEvents(ICore core, IArmService armService)
        {
            _core = core;
            _armService = armService;
        }

        public async Task CreateServiceEvent(CancellationToken cancellationToken, string path, string reportName, string fileName)
        {
            // Only null is rejected here; an empty report name passes, though SendServiceEvents
            // never passes one.
            if (reportName == null)
            {
                logger.Debug("Service Event Report name is empty.");
                return;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                logger.Debug("Service Test Report filename is empty.");
                return;
            }
            // The event records the report under the configured report name as a subfolder, e.g.
            // "Result" and "a.pdf" give "Calralio\Result\a.pdf", which is independent of the local
            // path.
            string result = reportName + @"\" + fileName;
            string Path = path;

            // The event is built before the path checks, so TimeStamp is the local time at which
            // this call began, not the upload time.
            var serviceEvent = new ServiceEvent
                               {
                                   CustomerId = _core.Context.DsmDevice.DsmCustomer.Id,
                                   DocumentLocation = "",
                                   EventName = "LARS: " + reportName,
                                   File = "Calralio\\" + result,
                                   Result = true,
                                   SerialNumber = _core.Context.DsmDevice.SerialNumber,
                                   TechnicianId = _core.Session.User.TechnicianId,
                                   TimeStamp = DateTime.Now
                               };

            try
            {
                // If fileName is rooted, Path.Combine returns it unchanged. Together with "..",
                // that case is caught by IsWithinFolder; e.g. "C:\out" and "..\x.pdf" resolve to
                // "C:\x.pdf", which is rejected.
                var fullPath = System.IO.Path.Combine(Path, fileName);
                if (!IsWithinFolder(Path, fullPath))
                {
                    logger.Debug("Filename is not inside the output folder:" + fileName);
                    return;
                }
                if (!System.IO.File.Exists(fullPath))
                {
                    logger.Debug("Filename does not exist:" + fullPath);
                    return;
                }
                // The upload is queued before the event is added, so if AddServiceEventAsync
                // throws, the file is already in the upload queue.
                await _armService.AddFileToUploadQueueAsync(ServiceTools.c_measurementReader, fullPath, reportName);
                await _armService.AddServiceEventAsync(serviceEvent.CustomerId, serviceEvent.SerialNumber, serviceEvent, true);
            }
            catch (Exception error)
            {
                Console.WriteLine(error);
                throw;
            }
        }

        /// <summary>
        /// Both paths are made absolute before comparing. A separator is appended to the folder so
        /// that "C:\out" does not match "C:\output\a.pdf". An empty folder means the current
        /// directory, and case is ignored.
        /// </summary>
        private static bool IsWithinFolder(string folder, string candidate)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += System.IO.Path.DirectorySeparatorChar;
            }
            var candidateFull = System.IO.Path.GetFullPath(candidate);
            return candidateFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        public async Task SendServiceEvents(CancellationToken cancellationToken, string[] Reports, string outputPath)
        {
            string file = string.Empty;
            // If Context or DeviceInfo is null the read is skipped and file stays empty, which
            // ends the method at the check below.
            _core.Context?.DeviceInfo?.TryReadParameter("ServiceEventResultReportName", out file);
            if (string.IsNullOrEmpty(file))
            {
                logger.Error("ServiceEventResultReportName is null or empty.");
                return;
            }
            int count = 1;
            foreach (string report in Reports)
            {
                // The count only numbers the log lines, starting at 1.
                logger.Debug("" + count + " " + report);
                await CreateServiceEvent(cancellationToken, outputPath, file, report);
                count++;
            }
        }
    }
}
