/*
 * Collects the keys under which values are written to the balance service record, so a key's text
 * is defined once. Most keys use the Balance: prefix. The three bridge identity keys use a
 * different prefix, and the full string, prefix included, is what the record stores. Because these
 * are const, a changed key reaches other assemblies only after they are rebuilt.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    /// <summary>
    /// Record keys of the balance service record (the keys MoistureAnalyzerBalanceState writes).
    /// </summary>
    public static class Tags
    {
        public const string Adjustments = "Balance:Adjustments";
        public const string AutoZero = "Balance:AutoZero";
        public const string BalanceMode = "Balance:BalanceMode";
        /// <summary>
        /// This key, BridgeTdnr and BridgeType have a separate prefix, while BridgeSoftwareVersion
        /// stays under Balance:, so the bridge entries do not share a single prefix.
        /// </summary>
        public const string BridgeSerialNumber = "DaVinci:BridgeSerialNumber";
        public const string BridgeSoftwareVersion = "Balance:BridgeSoftwareVersion";
        public const string BridgeTdnr = "DaVinci:BridgeTdnr";
        public const string BridgeType = "DaVinci:BridgeType";
        public const string CellId = "Balance:CellId";
        public const string Counters = "Balance:Counters";
        public const string Environment = "Balance:Environment";
        public const string FamilyCluster = "Balance:FamilyCluster";
        public const string GeneralTitle = "Balance:GeneralTitle";
        public const string InstrumentTitle = "Balance:InstrumentTitle";
        public const string InstrumentType = "Balance:InstrumentType";
        public const string LastServiceDate = "Balance:LastServiceDate";
        public const string MainPcbId = "Balance:MainPcbId";
        public const string NextBatteryChangeDate = "Balance:NextBatteryChangeDate";
        public const string NextServiceDate = "Balance:NextServiceDate";
        public const string NotReadable = "Balance:NotReadable";
        public const string PlatformInformation = "Balance:PlatformInformation";
        public const string ProductionCalibration = "Balance:ProductionCalibration";
        public const string ProductionDate = "Balance:ProductionDate";
        public const string ProductionLinearization = "Balance:ProductionLinearization";
        public const string ServiceCounter = "Balance:ServiceCounter";
        public const string ServiceMenu = "Balance:ServiceMenu";
        public const string ServiceProviderAddress = "Balance:ServiceProviderAddress";
        public const string ServiceTechnicianName = "Balance:ServiceTechnicianName";
        public const string SettingsTitle = "Balance:SettingsTitle";
        public const string StandardCalibration = "Balance:StandardCalibration";
        public const string StandardCalibrationWeight = "Balance:StandardCalibrationWeight";
        public const string StatusAndStatisticsTitle = "Balance:StatusAndStatisticsTitle";
        public const string UserCalibration = "Balance:UserCalibration";
    }
}
