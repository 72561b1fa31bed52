namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LarsServiceTool : GenericRecord {
        
        private string chip_idField;
        
        private EAquariusStatus connectionField;
        
        private string snrField;
        
        private string type_infoField;

    public string chip_id {
        get {
            return this.chip_idField;
        }
        set {
            this.chip_idField = value;
        }
    }

    public EAquariusStatus connection {
        get {
            return this.connectionField;
        }
        set {
            this.connectionField = value;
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

    public string type_info {
        get {
            return this.type_infoField;
        }
        set {
            this.type_infoField = value;
        }
    }
}
}
