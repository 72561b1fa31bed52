/*
 * Describes one calibration point: an index, a dmm reading, and sensor i and u readings, each
 * paired with its own unit field. LarsSensorCalibrationParameters holds an array of these in
 * measured_values. Every property passes values straight through to its field with no checks.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsSensorCalibrationTestPoint : GenericRecord {
        
        /// <summary>
        /// A long with no uniqueness or order rule. Two points in the same array may carry the same
        /// index, and a point's array position and its index value can disagree.
        /// </summary>
        private long indexField;
        
        private decfloat dmm_valueField;
        
        private ECommonUnit dmm_value_unitField;
        
        /// <summary>
        /// Each reading carries its own unit field, so the three readings at one point may use
        /// different units; nothing here converts between them.
        /// </summary>
        private decfloat sensor_i_valueField;
        
        private ECommonUnit sensor_i_value_unitField;
        
        private decfloat sensor_u_valueField;
        
        private ECommonUnit sensor_u_value_unitField;

    public long index {
        get {
            return this.indexField;
        }
        set {
            this.indexField = value;
        }
    }

    public decfloat dmm_value {
        get {
            return this.dmm_valueField;
        }
        set {
            this.dmm_valueField = value;
        }
    }

    public ECommonUnit dmm_value_unit {
        get {
            return this.dmm_value_unitField;
        }
        set {
            this.dmm_value_unitField = value;
        }
    }

    public decfloat sensor_i_value {
        get {
            return this.sensor_i_valueField;
        }
        set {
            this.sensor_i_valueField = value;
        }
    }

    public ECommonUnit sensor_i_value_unit {
        get {
            return this.sensor_i_value_unitField;
        }
        set {
            this.sensor_i_value_unitField = value;
        }
    }

    public decfloat sensor_u_value {
        get {
            return this.sensor_u_valueField;
        }
        set {
            this.sensor_u_valueField = value;
        }
    }

    public ECommonUnit sensor_u_value_unit {
        get {
            return this.sensor_u_value_unitField;
        }
        set {
            this.sensor_u_value_unitField = value;
        }
    }
}
}
