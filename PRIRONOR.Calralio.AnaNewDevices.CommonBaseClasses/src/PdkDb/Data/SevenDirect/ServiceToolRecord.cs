using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect
{
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="sevendirect")]
    [XmlRootAttribute("ServiceToolRecord", Namespace="sevendirect", IsNullable=false)]
    public partial class ServiceToolRecord : GenericRecord {
        
        private string pkField;
        
        private EServiceTool tool_typeField;
        
        private string usernameField;
        
        private string manufacturerField;
        
        private string article_idField;
        
        private string serial_idField;
        
        private string certificate_idField;
        
        private System.DateTime certificate_dateField;
        
        private System.DateTime expired_dateField;

        private ServiceValuesRecord[] table_valuesField;
        
        public string pk {
            get {
                return this.pkField;
            }
            set {
                this.pkField = value;
            }
        }
        
        public EServiceTool tool_type {
            get {
                return this.tool_typeField;
            }
            set {
                this.tool_typeField = value;
            }
        }
        
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string manufacturer {
            get {
                return this.manufacturerField;
            }
            set {
                this.manufacturerField = value;
            }
        }
        
        public string article_id {
            get {
                return this.article_idField;
            }
            set {
                this.article_idField = value;
            }
        }
        
        public string serial_id {
            get {
                return this.serial_idField;
            }
            set {
                this.serial_idField = value;
            }
        }
        
        public string certificate_id {
            get {
                return this.certificate_idField;
            }
            set {
                this.certificate_idField = value;
            }
        }
        
        public System.DateTime certificate_date {
            get {
                return this.certificate_dateField;
            }
            set {
                this.certificate_dateField = value;
            }
        }
        
        public System.DateTime expired_date {
            get {
                return this.expired_dateField;
            }
            set {
                this.expired_dateField = value;
            }
        }
        
        [XmlArrayItemAttribute("ArrayOfServiceValuesRecord")]
        public ServiceValuesRecord[] table_values {
            get {
                return this.table_valuesField;
            }
            set {
                this.table_valuesField = value;
            }
        }
    }
}
