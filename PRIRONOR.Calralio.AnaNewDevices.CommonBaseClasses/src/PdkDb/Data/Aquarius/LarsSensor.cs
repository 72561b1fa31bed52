/*
 * Groups four strings that identify one sensor: sensor_input, chip_id, snr and sensor_typ. Each is
 * a private field behind a property that passes values through. With no constructor and no checks,
 * all four start null and accept null or empty values. The polarized functional test record holds
 * one of these, by reference, in its sensor property.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsSensor : GenericRecord {
        
        private string sensor_inputField;
        
        private string chip_idField;
        
        private string snrField;
        
        private string sensor_typField;

    public string sensor_input {
        get {
            return this.sensor_inputField;
        }
        set {
            this.sensor_inputField = value;
        }
    }

    public string chip_id {
        get {
            return this.chip_idField;
        }
        set {
            this.chip_idField = value;
        }
    }

    public string snr {
        get {
            return this.snrField;
        }
        set {
            this.snrField = value;
        }
    }

    public string sensor_typ {
        get {
            return this.sensor_typField;
        }
        set {
            this.sensor_typField = value;
        }
    }
}
}
