/*
 * Reads a balance system's component inventory over SICS with the I14 command and answers model,
 * version, identifier and capability queries from it. On first use, Initialize probes I14
 * arguments 0, 1, 2… into a static cache until one fails. It then reads argument 0 again and sorts
 * each row's identifier (field 2) into a role slot by its type name (field 3), setting role flags
 * as it goes. TestSystemIndex then turns a balance-plus-terminal pairing into a modular bridge
 * layout. Later getters re-query one I14 argument and return field 3 of the row whose identifier
 * matches a stored slot, and ForceGetParameterAsync resets everything and rescans.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class I14Reader
    {
        /// <summary>
        /// Role slots indexed by the constants below; each holds field 2 of the last argument-0 row
        /// classified into that role, and stays null for roles the device did not report.
        /// </summary>
        private readonly string[] _systemIndex = new string[12];
        /// <summary>
        /// Slot positions 0 to 11 in _systemIndex; they are also the systemComponent values that
        /// the public getters pass to GetParameterAsync.
        /// </summary>
        private const int BalanceComponent = 0;
        private const int BridgeComponent = 1;
        private const int TerminalComponent = 2;
        private const int PowderDosingComponent = 3;
        private const int LiquidDosingComponent = 4;
        private const int SampleChangerComponent = 5;
        private const int IonizerComponent = 6;
        private const int OptionComponent = 7;
        private const int QLX3Component = 8;
        private const int MultiChannelComponent = 9;
        private const int JunoDraftShieldComponent = 10;
        private const int TopDoorComponent = 11;

        /// <summary>
        /// Set only inside the argument-0 callback, so if that query yields no row, the next public
        /// call runs Initialize again.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Selects which slot GetSerialNumberAsync matches (bridge when true, balance when false)
        /// and gates the bridge and terminal getters in GetParameterAsync.
        /// </summary>
        private bool _isModularSystem = false;
        private bool _isDosingSystem = false;
        private bool _isOnlyLiquidSystem = false;
        private bool _hasAutoSampler = false;
        private bool _hasIonizer = false;
        private bool _hasMultiChannelComponent = false;
        private bool _hasJunoDraftShield = false;
        private bool _hasTopDoor = false;
        /// <summary>
        /// Static, so every I14Reader instance shares and overwrites it; entry i is the field-3
        /// list returned for I14 argument i.
        /// </summary>
        private static readonly List<List<string>> _allI14Data = new List<List<string>>();

        /// <summary>
        /// The cache must be collected first, because the Bridge and Terminal cases read its entry
        /// 5 while rows are being classified.
        /// </summary>
        private async Task Initialize(ISicsClient sicsClient, CancellationToken cancellationToken)
        {

            await CollectAllI14Data(sicsClient, cancellationToken);

            await new ListReadCommand(sicsClient,
                (data) =>
                {
                    // A row with any other field count aborts the whole read rather than being
                    // skipped.
                    if (data.Count != 4)
                        throw new ResponseParsingException();

                    // e.g. I14 0 KI-..-..-0000001 Balance
                    // e.g. I14 1 ABC-xy-..-0000101 Bridge
                    // e.g. I14 2 DEF-yy-..-0000102 Terminal
                    switch (data[3])
                    {
                        // All four type names share the balance slot, so a later matching row
                        // overwrites an earlier one.
                        case "SmartCheck":
                        case "Pipette Checker":
                        case "Balance":
                        case "PipetteTest":
                            _systemIndex[BalanceComponent] = data[2];
                            break;
                        case "Weight Sensor":
                        case "Bridge":
                        case "Moisture Analyzer":
                            _systemIndex[BridgeComponent] = data[2];
                            // Fewer than six collected argument lists count as a missing list.
                            // When the first two serial numbers match, the bridge and balance are
                            // taken as one unit and the bridge key also becomes the balance key.
                            // When they differ, or the list is short or empty, the system is
                            // treated as modular.
                            List<string> temp505 = _allI14Data.Count > 5 ? _allI14Data[5] : null;
                            if (temp505 == null || temp505.Count < 2)
                            {
                                _isModularSystem = true;
                            }
                            else if (temp505[0].Length > 0 && temp505[1].Length > 0)
                            {
                                if (temp505[0] == temp505[1])
                                {
                                    _systemIndex[BalanceComponent] = data[2];
                                }
                                else
                                {
                                    _isModularSystem = true;
                                }
                            }
                            else
                            {
                                _isModularSystem = true;
                            }
                            break;
                        case "Terminal":
                            List<string> temp50 = _allI14Data.Count > 5 ? _allI14Data[5] : null;
                            // The terminal slot is filled only when entry 5 holds two non-empty,
                            // different values; otherwise the terminal row is ignored and the slot
                            // stays null.
                            if (temp50 != null && temp50.Count >= 2 && temp50[0].Length > 0 && temp50[1].Length > 0 && temp50[0] != temp50[1])
                            {
                                _systemIndex[TerminalComponent] = data[2];
                            }
                            break;
                        case "Option":
                            _systemIndex[OptionComponent] = data[2];
                            break;
                        case "PowderDosing":
                            _systemIndex[PowderDosingComponent] = data[2];
                            _isDosingSystem = true;
                            break;
                        case "QL3 Pump":
                            _systemIndex[LiquidDosingComponent] = data[2];
                            _isDosingSystem = true;
                            break;
                        case "SampleChanger":
                            _systemIndex[SampleChangerComponent] = data[2];
                            _isDosingSystem = true;
                            _hasAutoSampler = true;
                            break;
                        case "Cooling Module":
                            _systemIndex[JunoDraftShieldComponent] = data[2];
                            _hasJunoDraftShield = true;
                            break;
                        case "LiquidDosing":
                            _systemIndex[QLX3Component] = data[2];
                            // Clearing the dosing flag here makes the outcome depend on row order:
                            // a PowderDosing, QL3 Pump or SampleChanger row arriving after this
                            // one sets it back to true.
                            _isDosingSystem = false;
                            _isOnlyLiquidSystem = true;
                            break;
                        case "AntiStaticKit":
                            _systemIndex[IonizerComponent] = data[2];
                            _hasIonizer = true;
                            break;
                        case "MCP-R":
                            _systemIndex[MultiChannelComponent] = data[2];
                            _hasMultiChannelComponent = true;
                            break;
                        case "TopDoor":
                            _systemIndex[TopDoorComponent] = data[2];
                            _hasTopDoor = true;
                            break;
                        default:
                            break;
                    }

                    _isInitialized = true;

                }, "I14").AddArgument(0).ExecuteAsync(cancellationToken, rethrowExeceptions: true);
            // Runs after all rows are classified, so it sees the final balance and terminal slots.
            TestSystemIndex();
        }

        /// <summary>
        /// Probes I14 arguments 0, 1, 2… until a request throws; any exception, cancellation
        /// included, just ends the loop, so the cache holds as many lists as succeeded.
        /// </summary>
        private async Task CollectAllI14Data(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            bool isIndexOk = true;
            int index = 0;
            // Emptied first so a rescan never appends to lists from an earlier scan, including one
            // made by another instance.
            _allI14Data.Clear();
            while (isIndexOk)
            {
                try
                {
                    var singleData = await GetParameterListAsync(index, sicsClient, cancellationToken);
                    _allI14Data.Add(singleData);
                    index++;
                }
                catch (System.Exception)
                {
                    isIndexOk = false;
                }
            }
        }

        /// <summary>
        /// Returns field 3 of the argument-4 row whose identifier equals the bridge slot in a
        /// modular system or the balance slot otherwise; null when no row matches, and the last
        /// match when several do.
        /// </summary>
        public async Task<string> GetSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            string result = null;

            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
                // Initialize already runs it; a repeated call changes nothing.
                TestSystemIndex();
            }

            await new ListReadCommand(sicsClient,
                (data) =>
                {
                    if (data.Count != 4)
                        throw new ResponseParsingException();

                    if (data[2] == (_isModularSystem ? _systemIndex[BridgeComponent] : _systemIndex[BalanceComponent]))
                    {
                        result = data[3];
                    }

                }, "I14").AddArgument(4).ExecuteAsync(cancellationToken, rethrowExeceptions: true);

            return result;
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a later scan by any instance
        /// clears and refills what the caller holds.
        /// </summary>
        public List<List<string>> GetAllI14Entries()
        {
            return _allI14Data;
        }

        /// <summary>
        /// When both balance and terminal slots are non-empty, the balance identifier moves to the
        /// bridge slot, the balance slot becomes empty and the system is marked modular. Example:
        /// balance A and terminal C become bridge A, balance empty, terminal C; any bridge
        /// identifier set earlier is overwritten.
        /// </summary>
        private void TestSystemIndex()
        {
            if (_systemIndex[BalanceComponent]?.Length > 0 && _systemIndex[TerminalComponent]?.Length > 0)
            {
                _systemIndex[BridgeComponent] = _systemIndex[BalanceComponent];
                _systemIndex[BalanceComponent] = "";
                _isModularSystem = true;
            }
        }

        /// <summary>
        /// returns modelname of bridge/balance/terminal
        /// </summary>
        /// <param name="sicsClient"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<string> GetBridgeModelDesignationAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Like every bridge and terminal getter, this throws InvalidOperationException unless
            // initialization marked the system modular.
            return GetParameterAsync(sicsClient, BridgeComponent, 1, cancellationToken);
        }
        public Task<string> GetTerminalModelDesignationAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, TerminalComponent, 1, cancellationToken);
        }
        public Task<string> GetBalanceModelDesignationAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Allowed in any layout, but once TestSystemIndex has run on a balance-plus-terminal
            // system, the unit's identifier sits in the bridge slot and the balance slot is empty.
            return GetParameterAsync(sicsClient, BalanceComponent, 1, cancellationToken);
        }

        public Task<string> GetBridgeSoftwareVersionAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Argument 3 is the list that all the version getters read.
            return GetParameterAsync(sicsClient, BridgeComponent, 3, cancellationToken);
        }

        public Task<string> GetTerminalSoftwareVersionAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, TerminalComponent, 3, cancellationToken);
        }

        public Task<string> GetBalanceSoftwareVersionAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, BalanceComponent, 3, cancellationToken);
        }

        public Task<string> GetOptionSoftwareVersionAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, OptionComponent, 3, cancellationToken);
        }

        public Task<string> GetBridgeSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Reads the same argument 4 as GetSerialNumberAsync, but matches a fixed slot instead
            // of choosing one by the modular flag.
            return GetParameterAsync(sicsClient, BridgeComponent, 4, cancellationToken);
        }

        public Task<string> GetTerminalSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, TerminalComponent, 4, cancellationToken);
        }

        public Task<string> GetBalanceSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, BalanceComponent, 4, cancellationToken);
        }

        public async Task<Tdnr> GetBridgeTdnrAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Unlike GetBalanceTdnrAsync, the string is passed to Tdnr whether or not a row
            // matched.
            var tdnrString = await GetParameterAsync(sicsClient, BridgeComponent, 5, cancellationToken);
            return new Tdnr(tdnrString);
        }
        public async Task<Tdnr> GetTerminalTdnrAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            var tdnrString = await GetParameterAsync(sicsClient, TerminalComponent, 5, cancellationToken);
            return new Tdnr(tdnrString);
        }

        // NB! This returns Bridge Tdnr for normal bridge, and return null if not available.
        public async Task<Tdnr> GetBalanceTdnrAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            var tdnrString = await GetParameterAsync(sicsClient, BalanceComponent, 5, cancellationToken);
            // Null and empty strings both yield null rather than a Tdnr.
            if (!string.IsNullOrEmpty(tdnrString))
            {
                return new Tdnr(tdnrString);
            }
            return null;
        }

        public Task<string> GetPowderDosingModuleSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Dosing and sample changer slots are outside the modular check, so these getters work
            // in any layout.
            return GetParameterAsync(sicsClient, PowderDosingComponent, 4, cancellationToken);
        }

        public Task<string> GetLiquidDosingModuleSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, LiquidDosingComponent, 4, cancellationToken);
        }

        public Task<string> GetSampleChangerSerialNumberAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            return GetParameterAsync(sicsClient, SampleChangerComponent, 4, cancellationToken);
        }

        /// <summary>
        /// Each flag getter initializes lazily on first use and otherwise returns the cached flag;
        /// flags change again only through ForceGetParameterAsync.
        /// </summary>
        public async Task<bool> IsDosingSystem(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _isDosingSystem;
        }

        /// <summary>
        /// True once a LiquidDosing row was seen; later dosing rows do not clear it.
        /// </summary>
        public async Task<bool> IsOnlyLiquidSystem(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _isOnlyLiquidSystem;
        }

        public async Task<bool> HasMultiChannelComponent(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _hasMultiChannelComponent;
        }

        /// <summary>
        /// A SampleChanger row sets this flag and the dosing flag together.
        /// </summary>
        public async Task<bool> HasAutoSampler(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _hasAutoSampler;
        }

        public async Task<bool> HasIonizer(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _hasIonizer;
        }

        /// <summary>
        /// Set by the Cooling Module type name, which also fills the JunoDraftShield slot.
        /// </summary>
        public async Task<bool> HasJunoDraftShield(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _hasJunoDraftShield;
        }

        public async Task<bool> HasTopDoor(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
            }

            return _hasTopDoor;
        }

        /// <summary>
        /// Clears the initialized flag, the slots and the role flags, then scans again.
        /// </summary>
        public async Task ForceGetParameterAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Clearing the flag first means a failed rescan leaves the reader uninitialized, so
            // the next getter tries again.
            _isInitialized = false;
            System.Array.Clear(_systemIndex, 0, _systemIndex.Length);
            _isModularSystem = _isDosingSystem = _isOnlyLiquidSystem = _hasAutoSampler = false;
            _hasIonizer = _hasMultiChannelComponent = _hasJunoDraftShield = _hasTopDoor = false;
            // The static cache is cleared and refilled inside Initialize by CollectAllI14Data.
            await Initialize(sicsClient, cancellationToken);
        }

        /// <summary>
        /// Initializes if needed, refuses bridge and terminal slots outside a modular system, then
        /// reads the given I14 argument and keeps field 3 of the last row whose identifier equals
        /// the chosen slot; null when none match.
        /// </summary>
        private async Task<string> GetParameterAsync(ISicsClient sicsClient, int systemComponent, int parameter, CancellationToken cancellationToken)
        {
            string result = null;

            if (!_isInitialized)
            {
                await Initialize(sicsClient, cancellationToken);
                TestSystemIndex();
            }

            // This check runs before any request, so the exception costs no device round trip.
            if (systemComponent == BridgeComponent || systemComponent == TerminalComponent)
            {
                if (!_isModularSystem)
                    throw new System.InvalidOperationException();
            }

            await new ListReadCommand(sicsClient,
                (data) =>
                {
                    if (data.Count != 4)
                        throw new ResponseParsingException();

                    if (data[2] == _systemIndex[systemComponent])
                    {
                        result = data[3];
                    }


                }, "I14").AddArgument(parameter).ExecuteAsync(cancellationToken, rethrowExeceptions: true);

            return result;
        }

        /// <summary>
        /// Index in I14 list of software version for bridge and terminal
        /// </summary>
        /// <param name="sicsClient"></param>
        /// <param name="cancellationToken"></param>
        /// <returns> List with I14 Numbers od Software Versions as strings </returns>
        public async Task<List<string>> GetBridgeTerminalOptionSoftwareVersionAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Returns field 3 of every argument-3 row in arrival order, not filtered by role.
            return await GetParameterListAsync(3, sicsClient, cancellationToken);
        }

        /// <summary>
        /// Index in I14 list of Device Identifiers (Balance, Bridge, Terminal+Bridge)
        /// </summary>
        /// <param name="sicsClient"></param>
        /// <param name="cancellationToken"></param>
        /// <returns> List with I14 Numbers of device identifiers as strings </returns>
        public async Task<List<string>> GetDeviceIdentifiersAsync(ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            // Field 3 of argument-0 rows is the type name, such as Balance or Bridge in the sample
            // rows in Initialize.
            return await GetParameterListAsync(0, sicsClient, cancellationToken);
        }

        /// <summary>
        /// Collects field 3 of every row in arrival order; a row without exactly four fields throws
        /// ResponseParsingException, which also ends the probe loop in CollectAllI14Data.
        /// </summary>
        private async Task<List<string>> GetParameterListAsync(int argument, ISicsClient sicsClient, CancellationToken cancellationToken)
        {
            List<string> listString = new List<string>();

            await new ListReadCommand(
                sicsClient,
            (data) =>
            {
                if (data.Count != 4)
                    throw new ResponseParsingException();

                listString.Add(data[3]);

            }, "I14").AddArgument(argument).ExecuteAsync(cancellationToken, rethrowExeceptions: true);

            return listString;

        }
    }
}
