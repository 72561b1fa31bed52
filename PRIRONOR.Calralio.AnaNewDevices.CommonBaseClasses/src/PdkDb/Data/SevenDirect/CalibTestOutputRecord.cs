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
    [XmlRootAttribute("CalibTestOutputRecord", Namespace="", IsNullable=false)]
    public partial class CalibTestOutputRecord : OutputBaseRecord {
        
        private decfloat toleranceField;
        
        private ECommonUnit tolerance_unitField;
        
        private bool resultField;
        
        public decfloat tolerance {
            get {
                return this.toleranceField;
            }
            set {
                this.toleranceField = value;
            }
        }
        
        public ECommonUnit tolerance_unit {
            get {
                return this.tolerance_unitField;
            }
            set {
                this.tolerance_unitField = value;
            }
        }
        
        public bool result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
}
