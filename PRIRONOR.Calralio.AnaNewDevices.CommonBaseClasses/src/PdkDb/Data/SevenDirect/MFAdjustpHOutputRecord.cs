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
    public partial class MFAdjustpHOutputRecord : MFOutputBaseRecord {
        
        private bool resultField;
        
        private AdjustpHOutputRecord[] output_listField;
        
        public bool result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [XmlArrayItemAttribute("ArrayOfAdjustpHOutputRecord")]
        public AdjustpHOutputRecord[] output_list {
            get {
                return this.output_listField;
            }
            set {
                this.output_listField = value;
            }
        }
    }
}
