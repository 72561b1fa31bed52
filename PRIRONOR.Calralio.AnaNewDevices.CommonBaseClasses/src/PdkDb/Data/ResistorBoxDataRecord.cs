/*
 * Wraps a single resistor box record as a record of its own.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    public class ResistorBoxDataRecord : GenericRecord
    { 
        public ResistorBoxRecord ResistorBoxRecord { get; set; }
    }
}
