/*
 * An input record with a single string field, electrode_snr, which stays null unless set.
 */
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsCoulGeneratorElectrodeInputRecord: GenericRecord
    {
        public string electrode_snr { get; set; }
    }
}
#pragma warning restore 1591
