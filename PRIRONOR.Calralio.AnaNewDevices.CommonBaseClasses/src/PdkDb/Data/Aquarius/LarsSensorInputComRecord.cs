/*
 * Stores one sensor input communication result: method id, overall status, finish time and an
 * array of LarsMainResultSensorInputCom entries. LarsMainResultSensorInputCom is a reference type,
 * so the array is null until assigned and the getter hands back the stored array itself.
 * overall_status is set by the caller and is not derived from the entries.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    public class LarsSensorInputComRecord : GenericRecord, IAquariusResult, IGenericRecord, System.Xml.Serialization.IXmlSerializable {
        
        private string method_idField;
        
        private EAquariusStatus overall_statusField;
        
        private System.DateTime finished_date_timeField;
        
        private LarsMainResultSensorInputCom[] sequence_main_resultField;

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

    /// <summary>
    /// The attribute gives LarsMainResultSensorInputCom as the element name for each array entry,
    /// for any serializer that honours XmlArrayItemAttribute. The entry count is not checked.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("LarsMainResultSensorInputCom")]
    public LarsMainResultSensorInputCom[] sequence_main_result {
        get {
            return this.sequence_main_resultField;
        }
        set {
            this.sequence_main_resultField = value;
        }
    }
}
}
