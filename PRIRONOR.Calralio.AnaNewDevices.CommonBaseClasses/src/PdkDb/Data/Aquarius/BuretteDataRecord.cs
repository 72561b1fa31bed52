namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// One reference burette with its certificate values, an item of the burette lists of
    /// BurettesRecord and CalibrationToolBuretteInputRecord.
    /// </summary>
    public class BuretteDataRecord : GenericRecord
    {
        public ReferenceBuretteRecord ReferenceBuretteRecord { get; set; }

        public BuretteCertificateRecord[] BuretteCertificateRecord { get; set; }
    }
}
