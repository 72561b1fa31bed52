/*
 * Records the result of one cable functional test: method id, overall status, finish time, the
 * sensor identity as three plain strings, two separate check statuses and the run length in
 * seconds. Unlike the polarized test record, it holds no LarsSensor object. sensor_input, chip_id
 * and snr are therefore assigned one by one, and nothing links them to a LarsSensor instance.
 * Every property passes values straight through to its field.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsSensorCableFunctionalTestRecord : GenericRecord, IAquariusResult, IGenericRecord, System.Xml.Serialization.IXmlSerializable {
        
        private string method_idField;
        
        private EAquariusStatus overall_statusField;
        
        private System.DateTime finished_date_timeField;
        
        private string sensor_inputField;
        
        private string chip_idField;
        
        private string snrField;
        
        /// <summary>
        /// communication_status and signal_check_status are stored beside overall_status and are
        /// not combined into it; setting either one leaves overall_status unchanged.
        /// </summary>
        private EAquariusStatus communication_statusField;
        
        private EAquariusStatus signal_check_statusField;
        
        /// <summary>
        /// A plain int with no range check. It starts at 0, accepts negative values and holds whole
        /// seconds only, so a 2.5 second run has to be rounded by the caller before it fits.
        /// </summary>
        private int test_duration_secondsField;

    public string method_id {
        get {
            return this.method_idField;
        }
        set {
            this.method_idField = value;
        }
    }

    public EAquariusStatus overall_status {
        get {
            return this.overall_statusField;
        }
        set {
            this.overall_statusField = value;
        }
    }

    public System.DateTime finished_date_time {
        get {
            return this.finished_date_timeField;
        }
        set {
            this.finished_date_timeField = value;
        }
    }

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

    public EAquariusStatus communication_status {
        get {
            return this.communication_statusField;
        }
        set {
            this.communication_statusField = value;
        }
    }

    public EAquariusStatus signal_check_status {
        get {
            return this.signal_check_statusField;
        }
        set {
            this.signal_check_statusField = value;
        }
    }

    public int test_duration_seconds {
        get {
            return this.test_duration_secondsField;
        }
        set {
            this.test_duration_secondsField = value;
        }
    }
}
}
