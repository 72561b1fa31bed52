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
    [XmlTypeAttribute(Namespace="")]
    [XmlRootAttribute(Namespace="", IsNullable=false)]
    public abstract partial class MFOutputBaseRecord : GenericRecord {
        
        private string user_nameField;
        
        private string method_idField;
        
        private System.DateTime finished_date_timeField;
        
        private string commentField;
        
        public string user_name {
            get {
                return this.user_nameField;
            }
            set {
                this.user_nameField = value;
            }
        }
        
        public string method_id {
            get {
                return this.method_idField;
            }
            set {
                this.method_idField = value;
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
        
        public string comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
    }
}
