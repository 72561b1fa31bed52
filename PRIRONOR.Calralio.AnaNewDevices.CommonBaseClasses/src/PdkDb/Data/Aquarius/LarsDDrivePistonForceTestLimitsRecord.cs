using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Set limits for piston force (in newton) and position (in micrometer) for pre-operational test of the dispenser drive.
    /// </summary>
    public class LarsDDrivePistonForceTestLimitsRecord : GenericRecord
    {
        /// <summary>
        /// Stays empty by default; the record keeps it only as a key field.
        /// </summary>
        public string dummy_key { get; set; } = string.Empty;

        /// <summary>
        /// In newton
        /// </summary>
        public decfloat lower_limit_force { get; set; } = new decfloat(135m);
        /// <summary>
        /// In newton
        /// </summary>
        public decfloat upper_limit_force { get; set; } = new decfloat(270m);

        /// <summary>
        /// In micrometer. 
        /// </summary>
        public decfloat lower_limit_pos { get; set; } = new decfloat(15.5m);
        /// <summary>
        /// In micrometer
        /// </summary>
        public decfloat upper_limit_pos { get; set; } = new decfloat(48.3m);
    }
}
#pragma warning restore 1591
