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
    public abstract partial class OutputBaseRecord : GenericRecord {
        
        private decfloat theory_valueField;
        
        private ECommonUnit theory_unitField;
        
        private decfloat applied_valueField;
        
        private ECommonUnit applied_unitField;
        
        private decfloat measured_valueField;
        
        private ECommonUnit measured_unitField;
        
        public decfloat theory_value {
            get {
                return this.theory_valueField;
            }
            set {
                this.theory_valueField = value;
            }
        }
        
        public ECommonUnit theory_unit {
            get {
                return this.theory_unitField;
            }
            set {
                this.theory_unitField = value;
            }
        }
        
        public decfloat applied_value {
            get {
                return this.applied_valueField;
            }
            set {
                this.applied_valueField = value;
            }
        }
        
        public ECommonUnit applied_unit {
            get {
                return this.applied_unitField;
            }
            set {
                this.applied_unitField = value;
            }
        }
        
        public decfloat measured_value {
            get {
                return this.measured_valueField;
            }
            set {
                this.measured_valueField = value;
            }
        }
        
        public ECommonUnit measured_unit {
            get {
                return this.measured_unitField;
            }
            set {
                this.measured_unitField = value;
            }
        }
    }
}
