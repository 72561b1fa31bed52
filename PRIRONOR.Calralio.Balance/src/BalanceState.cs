using System;
using System.Collections.Generic;
using System.Linq;

using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;

using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Class for current balance state
    /// </summary>
    public abstract class BalanceState
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets the last service date.
        /// </summary>
        public DateTime? LastServiceDate { get; protected set; }

        /// <summary>
        /// Gets the next maintanace date.
        /// </summary>
        public DateTime? NextServiceDate { get; set; }

        /// <summary>
        /// Gets the name of the service technician.
        /// </summary>
        public string ServiceTechnicianName { get; set; }

        /// <summary>
        /// Gets the service provider address.
        /// </summary>
        public string[] ServiceProviderAddress { get; set; }

        /// <summary>
        /// Gets the balance mode.
        /// </summary>
        /// 
        public BalanceMode BalanceMode { get; set; }
        /// <summary>
        /// Gets the model designation of the connected balance.
        /// </summary>
        public string ModelDesignation { get; set; }

        /// <summary>
        /// Gets a value indicating whether the model designation is okay.
        /// </summary>
        public bool? ModelDesignationIsOk => ModelDesignation == this.DsmDevice?.ModelName;

        /// <summary>
        /// Gets the serial number of the connected balance.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the serial number is okay.
        /// </summary>
        public virtual bool? SerialNumberIsOk => SerialNumber == this.DsmDevice?.SerialNumber;

        /// <summary>
        /// Gets a value indicating whether the current state represents an approved mode.
        /// </summary>
        public bool IsApprovedMode { get; protected set; }

        /// <summary>
        /// Gets the cell id from the connected balance.
        /// </summary>
        public string CellId { get; set; }

        /// <summary>
        /// Gets a value indicating whether the cell id is okay.
        /// </summary>
        public bool? CellIdIsOk => !string.IsNullOrEmpty(this.CellId) ? true : !this.IsApprovedMode ? false : (bool?)null;

        /// <summary>
        /// Gets the unversal production info
        /// </summary>
        public IBalanceProductionInfo ProductionInfo { get; set; }

        /// <summary>
        /// Gets the software versions from the connected balance.
        /// </summary>
        public Tuple<string, string>[] SoftwareVersionList { get; set; }

        /// <summary>
        /// Gets the MAIN-PCB ID from the connected balance.
        /// </summary>
        public string MainPcbId { get; set; }

        /// <summary>
        /// Gets the standard calibration weight from the connected balance.
        /// </summary>
        public Weight StandardCalibrationWeight { get; set; }

        /// <summary>
        /// Gets the definition unit of the connected balance.
        /// </summary>
        public Weighing.Unit DefinitionUnit { get; set; }

        /// <summary>
        /// Gets the adjustment info of the connected balance.
        /// </summary>
        public IAdjustmentInfo AdjustmentInfo { get; set; }

        /// <summary>
        /// Fixed data string description of all I14 info points as a list of lists with:
        /// list objects with string formatted information per level and segment.
        /// </summary>
        public List<List<string>> All14Entries;

        /// <summary>
        /// Reference to the core extension.
        /// </summary>
        protected readonly ICore Core;

        /// <summary>
        /// Reference to the balance extension.
        /// </summary>
        protected readonly IBalance Balance;

        /// <summary>
        /// IBalanceMaintenanceInfo
        /// </summary>
        protected readonly IBalanceMaintenanceInfo BalanceMaintenanceInfo;

        /// <summary>
        /// IBalanceModelDecomposer
        /// </summary>
        protected readonly IBalanceModelDecomposer ModelDecomposer;

        /// <summary>
        /// ITypeDataStore
        /// </summary>
        protected readonly ITypeDataStore TypeDataStore;

        /// <summary>
        /// DsmDevice
        /// </summary>
        protected IDsmDevice DsmDevice { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="core">ICore</param>
        /// <param name="balance">IBalance</param>
        /// <param name="balanceMaintenanceInfo">IBalanceMaintenanceInfo</param>
        /// <param name="modelDecomposer">IBalanceModelDecomposer</param>
        /// <param name="typeDataStore">ITypeDataStore</param>
        public BalanceState(
            ICore core,
            IBalance balance,
            IBalanceMaintenanceInfo balanceMaintenanceInfo,
            IBalanceModelDecomposer modelDecomposer,
            ITypeDataStore typeDataStore)
        {
            this.Core = core;
            this.Balance = balance;
            this.BalanceMaintenanceInfo = balanceMaintenanceInfo;
            this.ModelDecomposer = modelDecomposer;
            this.TypeDataStore = typeDataStore;
        }

        /// <summary>
        /// Update current state
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        public virtual async Task UpdateState(CancellationToken cancellationToken)
        {
            try
            {
                // Type data is loaded on a worker thread before any balance reads, so a cancel
                // here returns early and leaves every property as it was.
                await Task.Run(
                    () =>
                {
                    this.TypeDataStore.Initialize();
                }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception e)
            {
                Logger.Error("Type data loading failed.", e);
                // The error is rethrown after logging, so the caller still sees the load failure.
                throw;
            }

            // DsmDevice can be null, and then ModelDesignationIsOk and SerialNumberIsOk compare
            // against null.
            this.DsmDevice = this.Core.Context?.DsmDevice;

            this.LastServiceDate = await this.BalanceMaintenanceInfo.GetLastServiceDate(cancellationToken);
            this.NextServiceDate = await this.BalanceMaintenanceInfo.GetNextServiceDate(cancellationToken);
            this.ServiceTechnicianName = await this.BalanceMaintenanceInfo.GetServiceTechnicianName(cancellationToken);

            var addresses = await this.BalanceMaintenanceInfo.GetServiceProviderAddress(cancellationToken);

            // Empty or null entries count as no address; without any real entry the property
            // becomes an empty array and never null.
            if (addresses.Any(a => a?.Length > 0))
            {
                this.ServiceProviderAddress = addresses;
            }
            else
            {
                this.ServiceProviderAddress = new string[0];
            }

            this.BalanceMode = await this.Balance.GetBalanceModeAsync(cancellationToken);

            try
            {
                // A failed model read is swallowed so the update can go on; the null that remains
                // skips the approval check below.
                this.ModelDesignation = await this.Balance.GetModelNameAsync(cancellationToken);
            }
            catch (Exception)
            {
                this.ModelDesignation = null;
            }

            this.SerialNumber = await this.Balance.GetSerialNumberAsync(cancellationToken);

            // IsApprovedMode is only recomputed when a name is present, so a null or empty name
            // leaves the value from the previous update.
            if (this.ModelDesignation?.Length > 0)
            {
                this.IsApprovedMode = this.BalanceMode == BalanceMode.Weighing && this.ModelDecomposer.IsApprovedModel(this.ModelDesignation);
            }

            // Approved balances and an empty name skip the detailed reads and clear those fields;
            // DefinitionUnit is not cleared and keeps its last value.
            if (this.IsApprovedMode || this.ModelDesignation?.Length == 0)
            {
                this.CellId = null;
                this.StandardCalibrationWeight = null;
                this.SoftwareVersionList = null;
                this.AdjustmentInfo = null;
                this.ProductionInfo = null;
            }
            else
            {
                this.CellId = await this.Balance.GetCellIdAsync(cancellationToken);
                this.DefinitionUnit = await this.Balance.GetDefinitionUnitAsync(cancellationToken);
                this.StandardCalibrationWeight = await this.Balance.GetStandardCalibrationWeightAsync(cancellationToken);
                this.SoftwareVersionList = await this.Balance.GetSoftwareVersionListAsync(cancellationToken);
                this.AdjustmentInfo = await this.Balance.GetAdjustmentInfo(cancellationToken);
                this.ProductionInfo = await this.Balance.GetProductionInfo(cancellationToken);
            }
        }

        /// <summary>
        /// Create base record information. Attached to type data handling, as other extensions should override if not appropriate at this level.
        /// </summary>
        /// <param name="taskName">Recordname</param>
        public virtual void CreateRecord(string taskName)
        {
            // Currently empty - just here if anything needs to be done at this level
        }

        /// <summary>
        /// Adds content to the record from this state.
        /// </summary>
        /// <param name="formattedResult">Formatted result</param>
        public virtual void AddI14ContentToRecord(ref FormattedResult formattedResult)
        {
            var entryList = this.Balance.GetAllI14Entries();

            // Fewer than six lists means the table cannot be filled, because every row reads one
            // value from each of lists 0 to 5.
            if (formattedResult == null || entryList == null || entryList.Count < 6)
            {
                return;
            }

            foreach (List<string> entries in entryList)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    // Empty entries are replaced in the list returned by the balance, so the same
                    // lists are changed for any other user of them.
                    if (entries[i].Length == 0)
                    {
                        entries[i] = Text.NAbig;
                    }
                }
            }

            formattedResult.AppendTitle(new Title { Key = "Balance:ComponentInformation" }); // Title for the component information part of the report
            formattedResult.AppendTableHeader(new TableHeader
            {
                Keys = new[] { "Balance:Component", "Balance:Name", "Balance:SoftwareId", "Balance:SoftwareVersion", "Balance:SerialNumber", "Balance:Tdnr" }
            });

            // Row count comes from the first list, so every other list must have at least that
            // many entries or the index throws.
            for (int i = 0; i < entryList[0].Count; i++)
            {
                formattedResult.AppendTableRow(new TranslatableTableRow
                {
                    Values = new[] { entryList[0][i], entryList[1][i], entryList[2][i], entryList[3][i], entryList[4][i], entryList[5][i] }
                });
            }
        }

        /// <summary>
        /// From bool status to string
        /// </summary>
        /// <param name="status">Statusvalue to cast to string</param>
        /// <returns>String representation of status</returns>
        protected string StatusFromBool(bool? status)
        {
            if (!status.HasValue)
            {
                // The leading space is part of each result, so callers can append it straight
                // after a value.
                return " (Status N/A)";
            }

            return status == true ? " (Status Pass)" : " (Status Fail)";
        }

        /// <summary>
        /// From AdjustmentState to string
        /// </summary>
        /// <param name="adjustmentState">Adjustmentstate to cast to string</param>
        /// <returns>string of adjustmentstate</returns>
        protected string AdjustmentStateToKey(AdjustmentState? adjustmentState)
        {
            // A missing state gives the same key as NotReadable.
            if (!adjustmentState.HasValue)
            {
                return "Balance:NotReadable";
            }

            switch (adjustmentState.Value)
            {
                case AdjustmentState.NotReadable:
                    return "Balance:NotReadable";
                case AdjustmentState.Adjusted:
                    return "Balance:Adjusted";
                case AdjustmentState.NotAdjusted:
                    return "Balance:NotAdjusted";
                case AdjustmentState.NotApplicable:
                    return "Balance:NA";
                default:
                    // An enum value outside the four handled states throws, so any new state needs
                    // its own case here.
                    throw new ArgumentOutOfRangeException(nameof(adjustmentState), adjustmentState, null);
            }
        }
        
        /// <summary>
        /// Returns itself as current state (Non-Shared)
        /// </summary>
        /// <returns>State as current state</returns>
        public BalanceState GetState()
        {
            return this;
        }
    }
}
