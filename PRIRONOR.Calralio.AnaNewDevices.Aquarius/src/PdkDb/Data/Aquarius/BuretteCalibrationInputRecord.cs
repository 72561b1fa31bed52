namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// The tool data of a burette calibration: the reference burettes of 10, 5 and 2 mL, the
    /// reference balance, the nominal volume of the calibrated burette and its burette drive.
    /// </summary>
    public class BuretteCalibrationInputRecord : GenericRecord
    {
        public BuretteDataRecord Burette10MLDataRecord { get; set; }

        public BuretteDataRecord Burette5MLDataRecord { get; set; }

        public BuretteDataRecord Burette2MLDataRecord { get; set; }

        public BalanceRecord BalanceRecord { get; set; }

        public decfloat Volume { get; set; }

        public string DDriveSerialNumber { get; set; }
    }
}
