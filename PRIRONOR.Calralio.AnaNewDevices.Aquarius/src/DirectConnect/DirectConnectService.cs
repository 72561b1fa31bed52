/*
 * Answers DirectConnect requests for the instrument on top of the balance DirectConnect base:
 * device identity, test orders, test results and ping. A test order stream is saved as import.xml
 * in a temporary folder. The module manager then supplies the first module of the requested type,
 * and the DDrive calibration executor runs the method with a chosen micrometer. GetTestResults
 * returns the file the executor names in ResultFilename, so it finds data only after a run has
 * produced one. Replies carry a device hash built from values read from the device, and errors
 * reach the caller as a FaultException carrying a code string.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

using PRIRONOR.Calralio.Balance.DirectConnect;
using PRIRONOR.Calralio.DirectConnect.v1;
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.Connector;
using System.Collections.Generic;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    /// <summary>
    /// Contract for the DirectConnect.
    /// 
    /// Derived from Balance.DirectConnect.DirectConnectService.
    /// 
    /// </summary>
    public class DirectConnectService : Balance.DirectConnect.DirectConnectService
    {   
        /// <summary>
        /// Device hash-code.
        /// </summary>
        protected const string Info1351 = "1351";

        /// <summary>
        /// No test result.
        /// </summary>
        protected const string error1355 = "1355";

        /// <summary>
        /// Exception occured.
        /// </summary>
        protected const string error1356 = "1356";


        /// <summary>
        /// The core instance.
        /// </summary>
        protected readonly ICore _core;

        /// <summary>
        /// Logger instance
        /// </summary>
        private readonly Logger _logger = new Logger();

        /// <summary>
        /// The devicecommunication instance.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Handles MethodExecutors instances related to GC Tests
        /// </summary>
        private readonly IDirectConnectDDriveCalibrationMethodExecutor _directConnectMethodExecutor;


        /// <summary>
        /// Micrometer data.
        /// </summary>
        private MicrometerData _micrometerData;

        /// <summary>
        /// The module manager.
        /// </summary>
        private readonly IAquariusBaseModuleManager _moduleManager;

        /// <summary>
        /// The list of calibration tools data.
        /// </summary>
        private readonly ICalibrationToolsDataList _calibrationToolsDataList;

        /// <summary>
        /// Folder where test order files are saved temporarily.
        /// </summary>
        private static string TestOrderFolder
        {
            // The path is rebuilt on every access from the current user's roaming application data
            // folder plus a fixed subfolder, so nothing caches it; ExecuteTest creates the folder
            // when it is missing.
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Contoso Labs\\LARS III\\Miracal\\Temp");
            }
        }

        /// <summary>
        /// Intitializes a new instance of the <see cref="DirectConnectService"/> class.
        /// </summary>
        /// <param name="core">ICore.</param>
        /// <param name="deviceCommunication">IDeviceCommunication.</param>
        /// <param name="directConnectMethodExecutor">IDirectConnectDDriveCalibrationMethodExecutor.</param>
        /// <param name="moduleManager">AquariusBaseModuleManager.</param>
        /// <param name="calibrationToolsDataList">CalibrationToolsDataList.</param>
        /// <param name="cancellationToken">CancellationToken.</param>
        public DirectConnectService(ICore core,
            IDeviceCommunication deviceCommunication,
            IDirectConnectDDriveCalibrationMethodExecutor directConnectMethodExecutor,
            IAquariusBaseModuleManager moduleManager,
            ICalibrationToolsDataList calibrationToolsDataList,
            CancellationToken cancellationToken)
            : base(cancellationToken)
        {
            // Every reference dependency is checked before any field is assigned, so a null
            // argument fails construction with its parameter name. cancellationToken needs no
            // check because CancellationToken is a struct and cannot be null.
            if (calibrationToolsDataList == null)
            {
                throw new ArgumentNullException("calibrationToolsDataList");
            }
            
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            if (deviceCommunication == null)
            {
                throw new ArgumentNullException("deviceCommunication");
            }

            if (directConnectMethodExecutor == null)
            {
                throw new ArgumentNullException("directConnectMethodExecutor");
            }

            if (moduleManager == null)
            {
                throw new ArgumentNullException("moduleManager");
            }

            _calibrationToolsDataList = calibrationToolsDataList;
            _core = core;
            _deviceCommunication = deviceCommunication;
            _directConnectMethodExecutor = directConnectMethodExecutor;
            _moduleManager = moduleManager;
        }

        #region implemented abstract methods

        /// <summary>
        /// Gets the information about the connected device.
        /// </summary>
        public override async Task<ConnectedDeviceObject> GetConnectedDeviceObject()
        {
            // RequestInProgress stays raised for the two device reads and is cleared in the
            // finally block, also when the general catch throws a fault.
            RequestInProgress = true;
            // status starts as answered and is overwritten only by the timeout and not-connected
            // catches. Those catches also set ErrorText, so the fault below is raised after the
            // request has been logged.
            RequestStatus status = RequestStatus.RequestAnswered;
            ErrorText = string.Empty;
            string serialNumber = string.Empty;
            string manufacturer = string.Empty;
            string modelName = string.Empty;
            // manufacturer and unitOfMeasure are never read from the device, so the reply carries
            // them as empty strings.
            string unitOfMeasure = string.Empty;

            try
            {
                // Both properties are cast to string and read one after the other, so a timeout on
                // the serial number read skips the instrument type read.
                serialNumber = (string)await _deviceCommunication.GetProperty(_cancellationToken, AquariusConstants.MainDeviceSerialNumberPropertyAddress);
                modelName = (string)await _deviceCommunication.GetProperty(_cancellationToken, AquariusConstants.MainDeviceInstrumentTypePropertyAddress);
            }
            catch (TimeoutException)
            {
                status = RequestStatus.InstrumentTimeout;
                ErrorText = "1200";
            }
            catch (ConnectorException)
            {
                status = RequestStatus.InstrumentNotConnected;
                ErrorText = "1100";
            }
            catch (Exception)
            {
                // Any other failure becomes fault 1500 at once, without adding an entry to
                // Requests, unlike the two cases above.
                throw new FaultException("1500");
            }
            finally
            {
                RequestInProgress = false;
            }

            // The request is logged before the ErrorText check, so timeouts and missing
            // connections still appear in Requests with their status.
            Requests.Add(new Request(DateTime.Now, RequestedService.ConnectedDeviceObject, status));

            if (ErrorText != string.Empty)
            {
                throw new FaultException(ErrorText);
            }
            // Building the hash reads the same two device properties again; exceptions from it are
            // not caught here and reach the caller unchanged.
            string hashCode = await GetHashCodeAsync(_cancellationToken);

            return new ConnectedDeviceObject()
            {
                DeviceHashcode = hashCode,
                SerialNumber = serialNumber,
                Manufacturer = manufacturer,
                ModelName = modelName,
                UnitOfMeasure = unitOfMeasure
            };
        }

        /// <summary>
        /// Object for send the test order message for version 1.3 of DirectConnect
        /// </summary>
        /// <param name="testOrder">TestOrderMessageEx</param>
        /// <returns>Reply of the MessageTestObject</returns>
        public override async Task<TestOrderMessageReply> SendTestOrderEx(TestOrderMessageEx testOrder)
        {
            // v1.3  Calralio.DirectConnextService related
         
            RequestStatus requestStatus = RequestStatus.RequestAnswered;
            // ErrorText is shared with the other requests; clearing it here keeps an error left by
            // an earlier request from failing this order at the check below.
            ErrorText = string.Empty;
           
            // The module manager is initialized on every order, before ExecuteTest asks it for
            // modules.
            await _moduleManager.Initialize(_cancellationToken);

            // Only an exact match with the method name registered for CalibrateDDrive65mm selects
            // the 65 mm test; any other test name, including an unknown one, selects
            // CalibrateDDrive40mm.
            AquariusTest testType = testOrder.DataHeader.TestName == AquariusConstants.MethodName[AquariusTest.CalibrateDDrive65mm] ?
                                    AquariusTest.CalibrateDDrive65mm : AquariusTest.CalibrateDDrive40mm;

            ModuleType moduleType = testType == AquariusTest.CalibrateDDrive65mm ? ModuleType.dDrive : ModuleType.dDrive;

            // The order's data stream becomes the test configuration file, and this await
            // completes only when the executor's ExecuteMethod does, so the reply is built after
            // the run.
            await ExecuteTest(moduleType, testType, testOrder.DataStream);

            // One timestamp goes into both the logged request and the reply header, where only its
            // date part is sent, in the current culture's short date format.
            DateTime timeStamp = DateTime.Now;

            Requests.Add(new Request(timeStamp, RequestedService.SendTestOrder, requestStatus));

            if (!string.IsNullOrEmpty(ErrorText))
            {
                throw new FaultException(ErrorText);
            }
            string hashCode = await GetHashCodeAsync(_cancellationToken);

            // The reply carries Info1351 as its status code together with the device hash.
            return new TestOrderMessageReply
            {
                replyObject = new MiracalReplyHeader()
                {
                    DeviceHashcode = hashCode,
                    TimeStamp = timeStamp.ToShortDateString(),
                    StatusCode = Info1351
                }
            };
        }

        /// <summary>
        /// Executes an TTP calibration test for the given module.
        /// </summary>
        protected async Task ExecuteTest(ModuleType moduleType, AquariusTest testType, Stream testOrderStream)
        {
            // Takes the first of the list into account because this is only for direct connect.
            // Possible array list should be used if more devices need to be connected.
            List<string> configFileFullPathList = new List<string>();

            // CreateDirectory also creates any missing parent folders, so the whole
            // TestOrderFolder path exists before the file is written.
            if (!Directory.Exists(TestOrderFolder))
            {
                Directory.CreateDirectory(TestOrderFolder);
            }

            
            try
            {
                // The file name is fixed, and File.Create truncates an existing file, so each
                // order overwrites the previous import.xml. The list passed to the executor holds
                // only this one path.
                string path = Path.Combine(TestOrderFolder, "import.xml");
                configFileFullPathList.Add(path);
                using (FileStream fileStream = File.Create(path))
                {
                    // The incoming stream is first buffered in memory, and the buffer is rewound
                    // before it is written to the file. Without the Seek, the second copy would
                    // start at the end of the buffer and write nothing.
                    MemoryStream memoryStream = new MemoryStream();

                    await testOrderStream.CopyToAsync(memoryStream);

                    memoryStream.Seek(0, SeekOrigin.Begin);
                    await memoryStream.CopyToAsync(fileStream);
                }
            }
            catch (Exception ex)
            {
                // A failure while saving is only logged at debug level, and the method returns
                // before looking up modules or starting the method.
                _logger.Debug(ex.Message);
                return;
            }

            // The module manager is asked for modules of the requested type. The first one whose
            // ModuleType matches is used; when none matches, moduleData is null and is passed to
            // the executor as it is.
            ICollection<IModuleData> moduleDataList = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(
                moduleType, _cancellationToken);


            // Use just the first module on found on the system.
            IModuleData moduleData = moduleDataList.FirstOrDefault(m => m.ModuleType == moduleType);

            // The handler is attached before the method starts so that state changes during the
            // run are seen. It detaches itself when the executor reaches a finished, cancelled or
            // error state.
            _directConnectMethodExecutor.PropertyChanged += DirectConnectMethodExecutor_PropertyChanged;

            await ExecuteMethod(testType,
                configFileFullPathList,
                moduleData,
                _cancellationToken);
        }


        #region TTP

        /// <summary>
        /// Executes an CalibrateDDriveCalendar method.
        /// </summary>
        /// <param name="testType"></param>
        /// <param name="configFileFullPathList"></param>
        /// <param name="moduleData"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>
        /// The <see cref="Task" />.
        /// </returns>
        private async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData,
            CancellationToken cancellationToken)
        {
            // The selected micrometer is preferred, then the first one in the list, and with an
            // empty list _micrometerData stays null. The choice is kept in the field and replaced
            // on each run.
            _micrometerData = _calibrationToolsDataList.MicrometerDataList.GetSelectedMicrometer();
            if (_micrometerData == null)
            {
                _micrometerData = _calibrationToolsDataList.MicrometerDataList.List.FirstOrDefault();
            }
            await _directConnectMethodExecutor.ExecuteMethod(testType,
                            configFileFullPathList,
                            moduleData,
                            _micrometerData,
                            cancellationToken);                    
        }

        #endregion TTP


        /// <summary>
        /// Gets the test results.
        /// </summary>
        /// <param name="testResult">MiracalTestResultMessageInput.</param>
        /// <returns>MiracalMessageReply.</returns>
        public override async Task<MiracalMessageReply> GetTestResults(MiracalTestResultMessageInput testResult)
        {
            #region v1.3
            // The request is logged as answered up front, before it is known whether a result file
            // exists.
            RequestStatus requestStatus = RequestStatus.RequestAnswered;
            ErrorText = string.Empty;

            MemoryStream memoryStream = new MemoryStream();
            DateTime timeStamp = DateTime.Now;

            Requests.Add(new Request(timeStamp, RequestedService.GetTestResults, requestStatus));

            try
            {
                // The result file name comes from the DDrive executor, and the file is looked up
                // in CommonBaseConstants.CertificateTempPath.
                string resultFile = _directConnectMethodExecutor.ResultFilename;

                if (string.IsNullOrEmpty(resultFile))
                {
                    ErrorText = error1355;  // no result
                    // goto Finish skips the file read and reaches the fault check with ErrorText
                    // set to error1355; the missing-file case below does the same.
                    goto Finish;
                }
                string path = Path.Combine(CommonBaseConstants.CertificateTempPath, resultFile);
                if (!File.Exists(path))
                {
                    ErrorText = error1355;  // no result
                    goto Finish;
                }

                // The file is copied into memoryStream and closed at once, so the reply does not
                // keep it open.
                using (Stream streamFile = File.OpenRead(path))
                {
                    await streamFile.CopyToAsync(memoryStream);
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading becomes error1356, a space and the exception message,
                // so a message "X" gives "1356 X".
                ErrorText = error1356 + " " + ex.Message;             // exception
            }

        // Both goto jumps and the normal path arrive here; any non-empty ErrorText ends the call
        // with a FaultException before the hash is computed.
        Finish:
            if (!string.IsNullOrEmpty(ErrorText))
            {
                throw new FaultException(ErrorText);
            }
            string hashCode = await GetHashCodeAsync(_cancellationToken);

            MiracalMessageReply messageReply = new MiracalMessageReply
            {
                Header = new MiracalReplyHeader
                {
                    DeviceHashcode = hashCode,
                    TimeStamp = timeStamp.ToShortDateString(),
                    StatusCode = ""
                },
                DataStream = new MemoryStream()
            };
            // memoryStream is at its end after the file copy, so it is rewound before it is copied
            // into the reply stream. That stream is rewound as well so the caller reads the result
            // from its first byte.
            memoryStream.Seek(0, SeekOrigin.Begin);
            await memoryStream.CopyToAsync(messageReply.DataStream);
            messageReply.DataStream.Seek(0, SeekOrigin.Begin);

            return messageReply;

            #endregion v1.3
        }

        #endregion implemented abstract methods

        /// <summary>
        /// Reads the serial number and instrument type from the device and passes the instrument
        /// type followed by the serial number to GetSHA256Value, so type "T" and serial "42" give
        /// the input "T42". RequestInProgress is set for the reads and cleared even when a read
        /// throws.
        /// </summary>
        private async Task<string> GetHashCodeAsync(CancellationToken cancellationToken)
        {
            RequestInProgress = true;

            try
            {
                string serialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceSerialNumberPropertyAddress);
                string instrumentType = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceInstrumentTypePropertyAddress);


                return GetSHA256Value(instrumentType + serialNumber);
            }
            finally
            {
                RequestInProgress = false;
            }
        }

        /// <summary>
        /// Ping message.
        /// </summary>
        /// <returns>Ping reply object.</returns>
        public override async Task<PingReplyObject> Ping()
        {
            // The timestamp is taken before the device reads for the hash. The reply carries the
            // hash as Command and the time, in short time format, as Answer.
            DateTime timeStamp = DateTime.Now;
            string hashCode = await GetHashCodeAsync(_cancellationToken);

            var reply = new PingReplyObject
            {
                Command = hashCode,
                Answer = timeStamp.ToShortTimeString()
            };

            // A ping is logged only after the hash succeeds; a failing device read propagates and
            // leaves no entry in Requests.
            Requests.Add(new Request(timeStamp, RequestedService.Ping, RequestStatus.RequestAnswered));
            
            return reply;
            
        }


        #region event handlers

        /// <summary>
        /// Event handler for when the DirectConnectMethodExecutor's state changes.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void DirectConnectMethodExecutor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Any other property change of the executor is passed on as a change notification
            // named DirectConnectMethodExecutor_PropertyChanged, not under the executor's own
            // property name.
            if (e.PropertyName != "MethodExecutorState")
            {
                RaisePropertyChanged("DirectConnectMethodExecutor_PropertyChanged");
                return;
            }

            // Each of the listed terminal states removes this handler, so the subscription made in
            // ExecuteTest ends with the run. Any other state leaves the handler attached and does
            // nothing.
            switch (_directConnectMethodExecutor.MethodExecutorState)
            {
                case MethodExecutorState.MethodFinishedState:

                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;

                    break;



                case MethodExecutorState.MethodCancelledState:

                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;

                    break;

                case MethodExecutorState.ErrorState:

                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;
                    break;

                case MethodExecutorState.ExecuteMethodErrorState:
                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;
                    break;

                case MethodExecutorState.StartMethodErrorState:
                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;
                    break;
                case MethodExecutorState.ReadingResultError:

                    // Detach from event.
                    _directConnectMethodExecutor.PropertyChanged -= DirectConnectMethodExecutor_PropertyChanged;
                    break;
            }
            
        }

        #endregion event handlers
    }
}
