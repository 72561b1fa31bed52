using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DrabeBexInstrumentInfo = jalraRio.DrabeBexInstrumentInfo;
using DrabeBexDiagnosticsResults = jalraRio.DrabeBexDiagnosticsResults;
using DrabeBexProductionInfo = jalraRio.DrabeBexProductionInfo;
using DrabeBexError = jalraRio.DrabeBexError;
using DrabeBexTowerResults = jalraRio.DrabeBexTowerResults;
using DrabeBexArmResults = jalraRio.DrabeBexArmResults;
using DrabeBexRackDriveResults = jalraRio.DrabeBexRackDriveResults;
using DrabeBexRackResults = jalraRio.DrabeBexRackResults;
using DrabeBexPXVialDetectionResults = jalraRio.DrabeBexPXVialDetectionResults;
using DrabeBexPumpResults = jalraRio.DrabeBexPumpResults;
using DrabeBexStirrerResults = jalraRio.DrabeBexStirrerResults;
using DrabeBexRackType = jalraRio.DrabeBexRackType;
using DrabeBexPowerSupplyResults = jalraRio.DrabeBexPowerSupplyResults;
using DrabeBexUsbResults = jalraRio.DrabeBexUsbResults;
using DrabeBexCoverUpResults = jalraRio.DrabeBexCoverUpResults;
using DrabeBexDataOptionResults = jalraRio.DrabeBexDataOptionResults;
using DrabeBexHWDetectionResults = jalraRio.DrabeBexHWDetectionResults;
using FinalInspectionMotorAdjustmentResults = jalraRio.FinalInspectionMotorAdjustmentResults;
using DrabeBexPXRotationAdjRes = jalraRio.DrabeBexPXRotationAdjRes;
using DrabeBexRinsingStationAdjRes = jalraRio.DrabeBexRinsingStationAdjRes;
using DrabeBexPXFillPumpResults = jalraRio.DrabeBexPXFillPumpResults;
using DrabeBexPXPressureLeakageResults = jalraRio.DrabeBexPXPressureLeakageResults;
using DrabeBexPXSafetyCoverResults = jalraRio.DrabeBexPXSafetyCoverResults;
using EDrabeBexTower = jalraRio.EDrabeBexTower;
using EDrabeBexPXValve = jalraRio.EDrabeBexPXValve;
using EDrabeBexPXPump = jalraRio.EDrabeBexPXPump;
using DrabeBexPXStats = jalraRio.DrabeBexPXStats;
using EDrabeBexPump = jalraRio.EDrabeBexPump;
using EDrabeBexStirrer = jalraRio.EDrabeBexStirrer;
using EDrabeBexCoverUp = jalraRio.EDrabeBexCoverUp;
using EDrabeBexDataOptionReader = jalraRio.EDrabeBexDataOptionReader;
using EDrabeBexTowerPositionLARS = jalraRio.EDrabeBexTowerPositionLARS;
using EDrabeBexErrorSource = jalraRio.EDrabeBexErrorSource;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    /// <summary>
    /// Thin wrapper over the USB connection held by the core. Every device call is awaited inside
    /// its own try block, and any exception it raises becomes a CommandFailedException. That
    /// includes a cancelled token or a null connection. The original exception is not attached, so
    /// callers see only that the command failed.
    /// </summary>
    public class DrabeBexCommunication : IDrabeBexCommunication, ISharedExtension
    {
        #region Private Attributes
        private readonly ICore _core;
        private JalraRioUsbConnection _connection;
        #endregion

        #region Constructor
        public DrabeBexCommunication(ICore core)
        {
            // The core is needed later for disconnect, reconnect and connection refresh, so a null
            // core is rejected here rather than failing on first use.
            if(core == null)
            {
                throw new ArgumentNullException("core");
            }
            // The "as" cast yields null when the core's connection is of another type or not yet
            // created. Unlike UpdateConnection, nothing throws here, so _connection can start out
            // null.
            var connection = core.Connection as JalraRioUsbConnection;
            // The core is stored before the connection, but neither assignment depends on the
            // other. Only the null check above must come first.
            _core = core;
            _connection = connection;
            // The sample changer's texts and the balance and common base texts it shares are looked up
            // under these prefixes (menu entries, checklist items, records).
            LocalizationManager.RegisterResourceManager(Properties.DrabeBexText.ResourceManager, "DrabeBex");
            LocalizationManager.RegisterResourceManager(Balance.Properties.Text.ResourceManager, "Balance");
            LocalizationManager.RegisterResourceManager(CommonBaseClasses.Properties.CommonBaseClassesText.ResourceManager, "CommonBaseClasses");
        }
        #endregion

        #region DisconnectAndReconnect and UpdateConnection methods
        /// <summary>
        /// This method drops connection with instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate disconnection if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task DisconnectAsync(CancellationToken cancellationToken)
        {
            // This only drops the link through the core. _connection still refers to the old
            // connection object until ReconnectAsync refreshes it.
            await _core.DisconnectAsync(cancellationToken);
        }

        /// <summary>
        /// This method reestablishes connection with instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate reconnection if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            // The core replaces its connection here, so the cached _connection is stale until the
            // next line runs.
            await _core.ReconnectAsync(cancellationToken);
            // Without this refresh, every later command would still go to the connection object
            // from before the reconnect.
            UpdateConnection();
        }

        /// <summary>
        /// This method assigns to JalraRioUsbConnection (_connection) the current connection on JalraRioUsbConnection Core object. This is necessary after connection created or recreated.
        /// </summary>
        public void UpdateConnection()
        {
            // The connection is read from the core on each call, so this picks up whatever the
            // last connect or reconnect produced.
            var connection = _core.Connection as JalraRioUsbConnection;
            // A missing or wrongly typed connection is reported as a failed command. The
            // previously cached _connection is then left unchanged rather than overwritten with
            // null.
            if(connection == null)
            {
                throw new CommandFailedException();
            }
            // The field is replaced only after the type check has passed.
            _connection = connection;
        }
        #endregion

        #region Global Communication
        /// <summary>
        /// This method is used to return the instrument connection
        /// </summary>
        /// <returns>JalraRioUsbConnection or null</returns>
        public JalraRioUsbConnection GetDrabeBexConnection()
        {
            // This returns the cached field as is. It can be null if the constructor found no
            // JalraRioUsbConnection and UpdateConnection has not succeeded since.
            return _connection;
        }
        #endregion

        #region Service Procedures
        /// <summary>
        /// This method requests device and instrument information
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexInstrumentInfo object with instrument information</returns>
        public async Task<DrabeBexInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken)
        {
            // Same pattern as all service procedures below. The awaited call runs inside try, so
            // both synchronous throws and faulted tasks end up in the catch.
            try
            {
                return await _connection.GetInstrumentInfoAsync(cancellationToken);
            }
            catch(Exception)
            {
                // Cancellation is also reported this way, because OperationCanceledException is
                // caught like any other exception.
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method requests diagnostics information
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexDiagnosticsResults object with diagnostics information</returns>
        public async Task<DrabeBexDiagnosticsResults> GetInstrumentDiagnosticsResultsAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetInstrumentDiagnosticsResultsAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method requests Production Info
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexProductionInfo object with production information</returns>
        public async Task<DrabeBexProductionInfo> GetProductionInfoAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetProductionInfoAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the next date of service from instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Next service date of service (string)</returns>
        public async Task<string> GetNextServiceDateAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetNextServiceDateAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the date of last service from instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Last service date of service(string)</returns>
        public async Task<string> GetLastServiceDateAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetLastServiceDateAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method sets the next date of service to instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="nextServiceDate">The next date of service date to be written</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetNextServiceDateAsync(CancellationToken cancellationToken, string nextServiceDate)
        {
            try
            {
                // The date string is passed through unchanged; no format is checked here.
                return await _connection.SetNextServiceDateAsync(cancellationToken, nextServiceDate);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method sets the date of last service to instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="lastServiceDate">The date of last service date to be written</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetLastServiceDateAsync(CancellationToken cancellationToken, string lastServiceDate)
        {
            try
            {
                return await _connection.SetLastServiceDateAsync(cancellationToken, lastServiceDate);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the current beaker height from the instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>The beaker height from instrument in mm</returns>
        public async Task<uint> GetBeakerHeightInMmAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetBeakerHeightInMmAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method writes the instrument serial number to EEPROM
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="serialNumber">Serial number to be written (instrument serial number is in the format "xxxx-yyyy-zzzz"</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetSerialNumberAsync(CancellationToken cancellationToken, string serialNumber)
        {
            try
            {
                // The serial number string is passed through unchanged; no format is checked here.
                return await _connection.SetSerialNumberAsync(cancellationToken, serialNumber);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets the mechanical initialization
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task<DrabeBexError> ResetMechanicsAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.ResetMechanicsAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the rack type
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Rack type of instrument</returns>
        public async Task<EModernTimes_RackType> GetRackType(CancellationToken cancellationToken)
        {
            try
            {
                // This returns the rack type alone. GetRackTypeAndInfo returns the richer
                // DrabeBexRackType result.
                return await _connection.GetRackType(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the rack type
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Rack type of instrument, rackDetection and n_of_tubes</returns>
        public async Task<DrabeBexRackType> GetRackTypeAndInfo(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetRackTypeAndInfo(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the power supply test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexPowerSupplyResults object with outcome</returns>
        public async Task<DrabeBexPowerSupplyResults> CheckPowerSupplyAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.CheckPowerSupply(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the Tolerances from instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexTolerances object with instrument tolerances</returns>
        public async Task<jalraRio.DrabeBexTolerances> GetTolerances(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetTolerances(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method runs the USB test.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexUsbResults object with outcome</returns>
        public async Task<DrabeBexUsbResults> RunUsbTestAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.RunUsbTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method checks if any run time error is stored in instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> RunStatusTestAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.RunStatusTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all actions for test of rack drive
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="isCCW">Direction of the rotation</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ManOpRackAsync(CancellationToken cancellationToken, bool isCCW)
        {
            try
            {
                // isCCW is forwarded unchanged and selects the rotation direction.
                return await _connection.ManOpRackAsync(cancellationToken, isCCW);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the rack drive for testing purposes.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>If the rack drive was stopped or not</returns>
        public async Task<bool> StopRackDriveAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopRackDriveAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all 4 actions for test of tower.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexTowerResults object with outcome</returns>
        public async Task<DrabeBexTowerResults> RunTowerTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.RunTowerTestAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all 4 actions for test of arm.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexArmResults object with outcome</returns>
        public async Task<DrabeBexArmResults> RunArmTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.RunArmTestAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all 4 actions for test of rack drive
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexRackDriveResults object with outcome</returns>
        public async Task<DrabeBexRackDriveResults> RunRackTestAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.RunRackTestAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all actions for test of arm
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ManOpArmAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.ManOpArmAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method executes all actions for test of tower
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ManOpTowerAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.ManOpTowerAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// Method to start tower to move
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <param name="towerEndPos">End position of Tower</param>
        /// <returns>If the tower was moved or not</returns>
        public async Task<bool> MoveTowerAsync(CancellationToken cancellationToken, EDrabeBexTower tower, DrabeBexTowerEndPos towerEndPos)
        {
            try
            {
                // Only the two known end positions reach the device.
                switch(towerEndPos)
                {
                    case DrabeBexTowerEndPos.TowerUp:
                        return await _connection.MoveTowerUpAsync(cancellationToken, tower);
                    case DrabeBexTowerEndPos.TowerDown:
                        return await _connection.MoveTowerDownAsync(cancellationToken, tower);
                    // Any other enum value returns false without sending a command, so no
                    // exception is raised for it.
                    default:
                        return false;
                }
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts detection of rack numbers (1 and maximun number of "Number of tubes allowed" defined in the diagnostic tolerances - default 40).
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexRackResults object with outcome</returns>
        public async Task<DrabeBexRackResults> RunRackDetectionTestAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.RunRackDetectionTestAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the beaker detection
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> RunBeakerDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.RunBeakerDetectionTestAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method runs the PX vial detection sequence, returns one value for all, last or none, sample or blank vials presence indicator
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexPXVialDetectionResults object with outcome</returns>
        public async Task<DrabeBexPXVialDetectionResults> RunPxVialDetectionTestAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.RunPxVialDetectionTestAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method runs the KF smart sensor detection sequence
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="tower">The tower to be tested</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> RunSmartSensorDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower)
        {
            try
            {
                return await _connection.RunSmartSensorDetectionTestAsync(cancellationToken, tower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method initiates Samply Fill test in SPR200
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="index">SPR200 Pumpe Index (50-59)</param>
        /// <returns>DrabeBexPumpResults object with outcome</returns>
        public async Task<DrabeBexPumpResults> RunPumpTestAsync(CancellationToken cancellationToken, int index)
        {
            try
            {
                // index is forwarded unchanged; no range check is made here.
                return await _connection.RunPumpTestAsync(cancellationToken, index);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method initiates beaker stirring test in spr200
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="index">spr200 sitrer index (1 or 2)</param>
        /// <returns>DrabeBexStirrerResults object with outcome</returns>
        public async Task<DrabeBexStirrerResults> RunStirrerTestAsync(CancellationToken cancellationToken, int index)
        {
            try
            {
                // index is forwarded unchanged; no range check is made here.
                return await _connection.RunStirrerTestAsync(cancellationToken, index);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method initiates detection of sample/reagent cover(spr200)/covers(pxi)
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="index">index cover 1 or 2</param>
        /// <returns>DrabeBexCoverUpResults object with outcome</returns>
        public async Task<DrabeBexCoverUpResults> RunCoverUpTestAsync(CancellationToken cancellationToken, int index)
        {
            try
            {
                // index is forwarded unchanged; no range check is made here.
                return await _connection.RunCoverUpTestAsync(cancellationToken, index);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }
        /// <summary>
        /// This method initiates the test of the instrument Beeper
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        public async Task<bool> BeepAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.BeepAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the function board counter from instrument.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task<uint> GetFunctionBoardCounterAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetFunctionBoardCounterAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the data board counter that is incremented every time a motor is moved by instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task<uint> GetDataBoardCounterAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetDataBoardCounterAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the function Board 1 is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of function board 1</returns>
        public async Task<bool> HasFunctionBoard1Async(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.HasFunctionBoard1Async(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Function Board 2 is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of function board 2</returns>
        public async Task<bool> HasFunctionBoard2Async(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.HasFunctionBoard2Async(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Function Board KF is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of function KF board</returns>
        public async Task<bool> HasKfFunctionBoardAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.HasKfFunctionBoardAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the function PX board is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of function PX board</returns>
        public async Task<bool> HasPxFunctionBoardAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.HasPxFunctionBoardAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Rack Drive is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of Rack Drive</returns>
        public async Task<bool> IsRackDriveAvailable(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.IsRackDriveAvailable(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the (SPR200) Motor Tower is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="eDrabeBexTower">The tower to be investigated</param>
        /// <returns>Presence of Motor Tower</returns>
        public async Task<bool> IsTowerAvailable(CancellationToken cancellationToken, EDrabeBexTower eDrabeBexTower)
        {
            try
            {
                return await _connection.IsTowerAvailable(cancellationToken, eDrabeBexTower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the (SPR200) Motor Arm is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="eDrabeBexTower">The Arm to be investigated</param>
        /// <returns>Presence of Motor Arm</returns>
        public async Task<bool> IsArmAvailable(CancellationToken cancellationToken, EDrabeBexTower eDrabeBexTower)
        {
            try
            {
                return await _connection.IsArmAvailable(cancellationToken, eDrabeBexTower);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method Starts the adjustment phase for the X and Y positions of Arms
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartXyAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartXyAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves to flash the temporary parameter from X and Y adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SaveXyAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SaveXyAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves the Z adjustment to Flash and to the original EEPROM parameters
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SaveZAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SaveZAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method moved the to positions the upper and lower arm for manual adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="beakerHeight">Beaker Height in mm</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartZAdjustment(CancellationToken cancellationToken, uint? beakerHeight)
        {
            try
            {
                // A null beaker height is forwarded as null; this class gives it no meaning of its
                // own.
                return await _connection.StartZAdjustment(cancellationToken, beakerHeight);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method increments or decrements the Arm Position (rotation around Y axis)
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="drabeBexTower">The tower to be adjusted</param>
        /// <param name="moveArmIn">whether to move the Arm in or out</param>
        /// <returns>FinalInspectionMotorAdjustmentResults object with outcome</returns>
        public async Task<FinalInspectionMotorAdjustmentResults> ArmAdjustmentStep(CancellationToken cancellationToken, EDrabeBexTower drabeBexTower, bool moveArmIn)
        {
            try
            {
                return await _connection.ArmAdjustmentStep(cancellationToken, drabeBexTower, moveArmIn);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method increments or decrements the Rack Position (rotation around X axis)
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="rotateCCW">Tells if rack should rotate clockwise or counterclockwise</param>
        /// <returns>FinalInspectionMotorAdjustmentResults object with outcome</returns>
        public async Task<FinalInspectionMotorAdjustmentResults> RackAdjustmentStep(CancellationToken cancellationToken, bool rotateCCW)
        {
            try
            {
                return await _connection.RackAdjustmentStep(cancellationToken, rotateCCW);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method sets current beaker position to all and compares position with nominal position
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> CheckOppositeBeakerPosition(CancellationToken cancellationToken)
        {
            try
            {
                // The result of the reset is not inspected. Only an exception from it stops the
                // check below.
                await _connection.ResetMechanics(cancellationToken); //Because at least the motors need to be initialized before checking if there is a beaker in the plunger.
                return await _connection.CheckOppositeBeakerPosition(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the beaker position of last save and compares that position with the current position
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> CheckLastBeakerPosition(CancellationToken cancellationToken)
        {
            try
            {
                // As in CheckOppositeBeakerPosition, the reset's outcome is ignored unless it
                // throws.
                await _connection.ResetMechanics(cancellationToken); //Because at least the motors need to be initialized before checking if there is a beaker in the plunger.
                return await _connection.CheckLastBeakerPosition(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets the XY adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ResetXyAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.ResetXyAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets the Z adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ResetZAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.ResetZAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets the Rotation Adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ResetRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.ResetRotationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs Rotation adjustment step.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="moveUp">Movement direction, up or down</param>
        /// <returns>FinalInspectionMotorAdjustmentResults object with outcome</returns>
        public async Task<FinalInspectionMotorAdjustmentResults> RotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp)
        {
            try
            {
                return await _connection.RotationAdjustmentStep(cancellationToken, moveUp);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs Rotation adjustment step for PX.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="moveUp">Movement direction, up or down</param>
        /// <returns>FinalInspectionMotorAdjustmentResults object with outcome</returns>
        public async Task<FinalInspectionMotorAdjustmentResults> PxRotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp)
        {
            try
            {
                return await _connection.PxRotationAdjustmentStep(cancellationToken, moveUp);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method Starts the Rotation Adjusment (rotation around Z axis)
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartRotationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method Starts the Rotation Adjusment for PX (rotation around Z axis)
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartPxRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartPxRotationAdjustment(cancellationToken);
            }
            catch (Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves to flash the temporary parameter from Rotation adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns> DrabeBexError</returns>
        public async Task<DrabeBexError> SaveRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SaveRotationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves to flash the temporary parameter from Rotation adjustment for PX.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>(Upper and lower) differences detected from the rotation trim command</returns>
        public async Task<DrabeBexPXRotationAdjRes> SavePxRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SavePxRotationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method Checks if the guide vane is inside the tube edge by 2,5mm with beaker in position.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> CheckRotationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.CheckRotationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method opens the desired PX valve
        /// </summary>
        /// <param name="pxValve">valve to be open</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> OpenPXValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken)
        {
            try
            {
                // This calls the connection's OpenPXValve, which is a separate member from
                // OpenPxValve further below.
                return await _connection.OpenPXValve(pxValve, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method closes the desired PX valve
        /// </summary>
        /// <param name="pxValve">valve to be closed</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ClosePXValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken)
        {
            try
            {
                // This calls the connection's ClosePXValve, which is a separate member from
                // ClosePxValve further below.
                return await _connection.ClosePXValve(pxValve, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the current state of PX valves.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Dictionary where the valve is the key and if it's open is the value as boolean</returns>
        public async Task<Dictionary<EDrabeBexPXValve, bool>> GetPxAllValveStates(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetPxAllValveStates(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method reads all Px statistic parameters.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexPXStats object with Instrument information</returns>
        public async Task<DrabeBexPXStats> GetPxStatistics(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetPxStatistics(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the rinsing station adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartPxRinsingStationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartPxRinsingStationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves to flash the temporary parameter from Rinsing Station adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexRinsingStationAdjRes object with outcome</returns>
        public async Task<DrabeBexRinsingStationAdjRes> SavePxRinsingStationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SavePxRinsingStationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets the Rinsing Station Adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ResetPxRinsingStationAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.ResetPxRinsingStationAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs Rinsing Station arm adjustment step.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="moveArmIn">Tells if arm should be moved in of out</param>
        /// <returns>FinalInspectionMotorAdjustmentResults object with outcome</returns>
        public async Task<FinalInspectionMotorAdjustmentResults> PxRinsingStationArmAdjustmentStep(CancellationToken cancellationToken, bool moveArmIn)
        {
            try
            {
                return await _connection.PxRinsingStationArmAdjustmentStep(cancellationToken, moveArmIn);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Shut Off Valve is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of Shut Off Valve</returns>
        public async Task<bool> IsStopValveKfAvailable(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.IsStopValveKfAvailable(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the SPR200 pump is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="index">The index of the pump to be investigated</param>
        /// <returns>Presence of SPR200 Pump</returns>
        public async Task<bool> IsSpr200PumpAvailable(CancellationToken cancellationToken, uint index)
        {
            try
            {
                return await _connection.IsSpr200PumpAvailable(cancellationToken, index);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the pump the desired pump with direction
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="pump">The pump to be started</param>
        /// <param name="speed">Pump speed</param>
        /// <param name="direction">Direction. Only makes differences in DSt, by default should be running Clockwise (CW)</param>
        /// <returns>If the pupmp was started or not (Fail)</returns>
        public async Task<bool> StartPumpWithDirection(CancellationToken cancellationToken, EDrabeBexPump pump, uint? speed, uint direction = 0)
        {
            try
            {
                // direction defaults to 0 when the caller omits it. The value is forwarded
                // unchanged.
                return await _connection.StartPumpWithDirection(cancellationToken, pump, speed, direction);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Heating Tube is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of Heating tube</returns>
        public async Task<bool> IsHeatingTubeKfAvailable(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.IsHeatingTubeKfAvailable(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the Air Pump is available
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Presence of Air Pump</returns>
        public async Task<bool> IsAirPumpKfAvailable(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.IsAirPumpKfAvailable(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the Oven() Air Pump.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartKfAirPump(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartKfAirPump(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the specific coverup is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="coverup">The cover to be checked</param>
        /// <returns>Presence of Cover</returns>
        public async Task<bool> IsCoverUpPresent(CancellationToken cancellationToken, EDrabeBexCoverUp coverup)
        {
            try
            {
                return await _connection.IsCoverUpPresent(cancellationToken, coverup);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the specific data reader is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="optionReader">The Reader to be checked</param>
        /// <returns>Presence of Reader</returns>
        public async Task<bool> IsDataReaderPresent(CancellationToken cancellationToken, EDrabeBexDataOptionReader optionReader)
        {
            try
            {
                return await _connection.IsDataReaderPresent(cancellationToken, optionReader);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the Oven() Air Pump.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopKfAirPump(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopKfAirPump(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the desired pump
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="pump">The pump to be stopped</param>
        /// <returns>If the pupmp was stopped or not (Success)</returns>
        public async Task<bool> StopPump(CancellationToken cancellationToken, EDrabeBexPump pump)
        {
            try
            {
                return await _connection.StopPump(cancellationToken, pump);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the Oven() fan.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartKfOvenFan(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartKfOvenFan(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the Oven() fan.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopKfOvenFan(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopKfOvenFan(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the Oven() Heating tube
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartKfHeatingTube(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartKfHeatingTube(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the Oven() Heating tube
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopKfHeatingTube(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopKfHeatingTube(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method begins the shut off valve pressure test.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartKfStopValve(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartKfStopValve(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method checks if the Stop valve pressure test was sucessful.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopKfStopValve(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopKfStopValve(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method queries the last InMotiom error
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with the last error</returns>
        public async Task<DrabeBexError> GetLastError(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetLastError(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the pump difference counter from instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task<uint> GetPumpCounterAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetPumpCounterAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method reads the stirrer counter difference from instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns></returns>
        public async Task<uint> GetStirrerCounterAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetStirrerCounterAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method determines if the specific pump is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="pump">The pump to be checked</param>
        /// <returns>Presence of Pump</returns>
        public async Task<bool> IsNormalPumpPresentAsync(CancellationToken cancellationToken, EDrabeBexPump pump)
        {
            try
            {
                return await _connection.IsNormalPumpPresentAsync(cancellationToken, pump);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the desired stirrer
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="stirrer">The stirrer to be started</param>
        /// <param name="speed">Stirrer speed</param>
        /// <returns>Stirrer starting (Success)</returns>
        public async Task<bool> StartStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer, uint? speed)
        {
            try
            {
                return await _connection.StartStirrerAsync(cancellationToken, stirrer, speed);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the desired stirrer
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="stirrer">The stirrer to be stopped</param>
        /// <returns>Stirrer stoping (Success)</returns>
        public async Task<bool> StopStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer)
        {
            try
            {
                return await _connection.StopStirrerAsync(cancellationToken, stirrer);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// Verifies if desired stirrer is present
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="stirrer">The stirrer to be verified</param>
        /// <returns>Stirrer presence (Success)</returns>
        public async Task<bool> IsStirrerPresentAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer)
        {
            try
            {
                return await _connection.IsStirrerPresentAsync(cancellationToken, stirrer);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts barcode reader test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="dataOptionReader">Data option reader to be used (USB, IR, WIFI, UART)</param>
        /// <returns>DrabeBexDataOptionResults object with index where the barcode has a different code, if one was detected</returns>
        public async Task<DrabeBexDataOptionResults> RunBarcodeReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader dataOptionReader)
        {
            try
            {
                return await _connection.RunBarcodeReaderTestAsync(cancellationToken, dataOptionReader);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts rfid reader test, returning all found Uids
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="dataOptionReader">Data option reader to be used (USB, IR, WIFI, UART)</param>
        /// <returns>DrabeBexDataOptionResults object with outcome</returns>
        public async Task<DrabeBexDataOptionResults> RunRfIdReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader dataOptionReader)
        {
            try
            {
                return await _connection.RunRfIdReaderTestAsync(cancellationToken, dataOptionReader);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method detect the device type in flash memory
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>An EModernTimes_DeviceType</returns>
        public async Task<EModernTimes_DeviceType> DetectDeviceType(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.DetectDeviceType(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method detect the rack type in flash memory
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>An EModernTimes_RackType</returns>
        public async Task<EModernTimes_RackType> DetectRackType(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.DetectRackType(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method Set the rack type in EEPROM
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="rackType"></param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetRackType(CancellationToken cancellationToken, EModernTimes_RackType rackType)
        {
            try
            {
                return await _connection.SetRackType(cancellationToken, rackType);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// Set device type in EEPROM
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public async Task<DrabeBexError> SetDeviceType(CancellationToken cancellationToken, EModernTimes_DeviceType deviceType)
        {
            try
            {
                // A device type change is the only operation here that also cycles the connection
                // afterwards.
                DrabeBexError error = await _connection.SetDeviceType(cancellationToken, deviceType);
                // A non-zero errorCode is returned at once, without the delay or the reconnect, so
                // the existing connection stays in use.
                if(error.errorCode != 0)
                {
                    return error;
                }

                // This waits 5000 ms before dropping the link. The token also covers this wait, so
                // cancelling here means no disconnect or reconnect is attempted.
                await Task.Delay(5000, cancellationToken);
                // Disconnect must come before reconnect. The reconnect also refreshes _connection
                // through UpdateConnection.
                await DisconnectAsync(cancellationToken);
                await ReconnectAsync(cancellationToken);
                // The error object returned is the one from SetDeviceType, not any result of the
                // reconnect.
                return error;
            }
            catch(Exception)
            {
                // This also wraps a failed delay, disconnect or reconnect. In that case the device
                // type may already have been written even though the caller sees a failed command.
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the current beaker height from the instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>The beaker height from instrument in mm</returns>
        public async Task<uint> GetBeakerHeightInMMAsync(CancellationToken cancellationToken)
        {
            try
            {
                // This calls the connection's GetBeakerHeightInMMAsync, which is a separate member
                // from GetBeakerHeightInMmAsync above.
                return await _connection.GetBeakerHeightInMMAsync(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method move to positions the beaker in the upper and lower arm for manual adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="beakerPosition">beaker height in mm</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ZAdjustmentMoveToBeaker(CancellationToken cancellationToken, uint? beakerPosition)
        {
            try
            {
                // A null position is forwarded as null; this class gives it no meaning of its own.
                return await _connection.ZAdjustmentMoveToBeaker(cancellationToken, beakerPosition);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method returns the actually read oven temperature
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>TupleDrabeBexError, float> with DrabeBexError object and temperature [deg C]</returns>
        public async Task<Tuple<DrabeBexError, float>> GetActOvenTemperature(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetActOvenTemperature(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the current set gas flow from the instrument
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>TupleDrabeBexError, float> with DrabeBexError object and flow rate [l/h]</returns>
        public async Task<Tuple<DrabeBexError, float>> GetActGasFlowRate(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetActGasFlowRate(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method sets the target temperature for oven using the ramp up squeme
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="temperature">temperature in deg C, null ends ramp and switches into DAC mode</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetTargetTemperatureAndSlope(CancellationToken cancellationToken, float? temperature)
        {
            try
            {
                // A null temperature is forwarded unchanged. Per this method's summary, the device
                // then ends the ramp.
                return await _connection.SetTargetTemperatureAndSlope(cancellationToken, temperature);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method sets gas flow rate
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="gasFlowRate">Gas flow rate in l/h,null ends regulation and switches into DAC mode</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SetGasFlowRate(CancellationToken cancellationToken, float? gasFlowRate)
        {
            try
            {
                // A null flow rate is forwarded unchanged. Per this method's summary, the device
                // then ends regulation.
                return await _connection.SetGasFlowRate(cancellationToken, gasFlowRate);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the oven by setting DAC power of all heaters to zero
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopOven(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopOven(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This starts the first part of the gas flow adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartGasFlowAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartGasFlowAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method moves the tower to the given position
        /// </summary>
        /// <param name="TowerPosition">the position to move the tower to</param>
        /// <param name="tower">Tower to be moved</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Success or failure</returns>
        public async Task<DrabeBexError> MoveTowerToPosition(EDrabeBexTowerPositionLARS TowerPosition, EDrabeBexTower tower, CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.MoveTowerToPosition(TowerPosition, tower, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This starts second part of the gas flow adjustment.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartGasFlowAdjustmentPartTwo(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartGasFlowAdjustmentPartTwo(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs the gas flow adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="step">defining counter speed level</param>
        /// <param name="value">used to define ON/OFF time</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> PerformGasFlowAdjustment(CancellationToken cancellationToken, int step, float? value)
        {
            try
            {
                // step and value are forwarded unchanged; no range check is made here.
                return await _connection.PerformGasFlowAdjustment(cancellationToken, step, value);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method saves the gas flow adjustment parameters
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> SaveGasFlowAdjustment(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.SaveGasFlowAdjustment(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the gas flow adjustment
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopGasFlow(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopGasFlow(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This starts the hardware detection check
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexHWDetectionResults object with outcome</returns>
        public async Task<DrabeBexHWDetectionResults> HwDetectionCheck(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.HwDetectionCheck(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method opens the desired PX valve
        /// </summary>
        /// <param name="pxValve">valve to be open</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> OpenPxValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken)
        {
            try
            {
                // This calls the connection's OpenPxValve, which is a separate member from
                // OpenPXValve above.
                return await _connection.OpenPxValve(pxValve, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method closes the desired PX valve
        /// </summary>
        /// <param name="pxValve">valve to be closed</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ClosePxValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken)
        {
            try
            {
                // This calls the connection's ClosePxValve, which is a separate member from
                // ClosePXValve above.
                return await _connection.ClosePxValve(pxValve, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method is used to update the firmware.
        /// </summary>
        /// <param name="fileName">The firmware location on the specific FW</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> UpdateFirmware(string fileName, CancellationToken cancellationToken)
        {
            try
            {
                // The file name is passed through unchanged; it is not checked here.
                return await _connection.UpdateFirmware(fileName, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the lifetime of the instrument measured in operating hours
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>int with operating hours</returns>
        public async Task<int> GetOperatingHours(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetOperatingHours(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the number of arm non-homing motions
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>int with the number of arm motions</returns>
        public async Task<int> GetNrOfArmCycles(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetNrOfArmCycles(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the number of Lift non-homing motions
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>int with the lift movements</returns>
        public async Task<int> GetNrOfLiftCycles(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetNrOfLiftCycles(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method gets the number of rack non-homing rotation around X
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>int with the count of rack movements</returns>
        public async Task<int> GetNrOfRackMovements(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.GetNrOfRackMovements(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method starts the specified PX pump
        /// </summary>
        /// <param name="pxPump">pump to be started</param>
        /// <param name="speed">pump speed to be set, null is no speed</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StartPxPump(EDrabeBexPXPump pxPump, uint? speed, CancellationToken cancellationToken)
        {
            try
            {
                // A null speed is forwarded unchanged.
                return await _connection.StartPxPump(pxPump, speed, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops the specified PX pump
        /// </summary>
        /// <param name="pxPump">pump to be stopped</param>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopPxPump(EDrabeBexPXPump pxPump, CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopPxPump(pxPump, cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs a standard fill test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>Results of the vial detections and fill volumes</returns>
        public async Task<DrabeBexPXFillPumpResults> StartPxStandardTest(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartPxStandardTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs fill and pressure door test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>volume and vacuum leakage</returns>
        public async Task<DrabeBexPXPressureLeakageResults> StartPxExtendedTest(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartPxExtendedTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method resets NVRAM PX counter.
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <param name="eDrabeBexErrorSource">Select PXI vs PXIL</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> ResetDeviceStats_PX(CancellationToken cancellationToken, EDrabeBexErrorSource eDrabeBexErrorSource)
        {
            try
            {
                return await _connection.ResetDeviceStats_PX(cancellationToken, eDrabeBexErrorSource);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method stops PX test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>DrabeBexError object with outcome</returns>
        public async Task<DrabeBexError> StopPxTest(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StopPxTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }

        /// <summary>
        /// This method performs safety of covers test
        /// </summary>
        /// <param name="cancellationToken">It can be used to terminate request if this token is set to canceled state</param>
        /// <returns>the safety status of both covers</returns>
        public async Task<DrabeBexPXSafetyCoverResults> StartPxSafetyCoverTest(CancellationToken cancellationToken)
        {
            try
            {
                return await _connection.StartPxSafetyCoverTest(cancellationToken);
            }
            catch(Exception)
            {
                throw new CommandFailedException();
            }
        }
        #endregion
    }
}
