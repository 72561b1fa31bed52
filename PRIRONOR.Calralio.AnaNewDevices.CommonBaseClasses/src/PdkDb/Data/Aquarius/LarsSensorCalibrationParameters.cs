/*
 * Holds the settings and readings of one sensor calibration: a test status, a polarization mode
 * and value, a replicate count, a delay and an array of measured test points. All six members are
 * independent pass-through properties. Nothing here checks the length or contents of
 * measured_values.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsSensorCalibrationParameters : GenericRecord {
        
        private EAquariusStatus testField;
        
        private ESensorPolarizationMode polarization_modeField;
        
        private float polarization_valueField;
        
        private int number_of_replicatesField;
        
        private int delayField;
        
        private LarsSensorCalibrationTestPoint[] measured_valuesField;

    public EAquariusStatus test {
        get {
            return this.testField;
        }
        set {
            this.testField = value;
        }
    }

    public ESensorPolarizationMode polarization_mode {
        get {
            return this.polarization_modeField;
        }
        set {
            this.polarization_modeField = value;
        }
    }

    public float polarization_value {
        get {
            return this.polarization_valueField;
        }
        set {
            this.polarization_valueField = value;
        }
    }

    public int number_of_replicates {
        get {
            return this.number_of_replicatesField;
        }
        set {
            this.number_of_replicatesField = value;
        }
    }

    public int delay {
        get {
            return this.delayField;
        }
        set {
            this.delayField = value;
        }
    }

    /// <summary>
    /// The attribute gives LarsSensorCalibrationTestPoint as the element name for each array entry,
    /// for any serializer that honours XmlArrayItemAttribute. number_of_replicates is not tied to
    /// this array, so 3 replicates stored beside 5 test points is accepted. The array is null until
    /// assigned, and the property returns the caller's array itself.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("LarsSensorCalibrationTestPoint")]
    public LarsSensorCalibrationTestPoint[] measured_values {
        get {
            return this.measured_valuesField;
        }
        set {
            this.measured_valuesField = value;
        }
    }
}
}
