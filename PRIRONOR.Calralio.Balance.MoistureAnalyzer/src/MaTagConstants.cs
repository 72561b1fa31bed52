/*
 * Holds the keys under which the moisture analyzer's own values go into the service record. Each
 * key carries the MoistureAnalyzer: prefix, which keeps it apart from the Balance: keys. Because
 * these are const, their text is compiled into every assembly that uses them, so a changed key
 * takes effect there only after a rebuild.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    /// <summary>
    /// Record keys of the moisture analyzer's own rows of the service record.
    /// </summary>
    public static class MaTagConstants
    {
        public const string DoorCyclesSince = "MoistureAnalyzer:DoorCyclesSince";
        public const string DoorCyclesTotal = "MoistureAnalyzer:DoorCyclesTotal";
        public const string HeaterOperatingHours = "MoistureAnalyzer:HeaterOperatingHours";
        public const string HeaterOperatingSince = "MoistureAnalyzer:HeaterOperatingSince";
        public const string MacAddress = "MoistureAnalyzer:MacAddress";
        public const string TotalLoadedWeight = "MoistureAnalyzer:TotalLoadedWeight";
        public const string TotalMovementsOfBuiltInWeight = "MoistureAnalyzer:TotalMovementsOfBuiltInWeight";
        public const string TotalNumberOfWeighings = "MoistureAnalyzer:TotalNumberOfWeighings";
    }
}
