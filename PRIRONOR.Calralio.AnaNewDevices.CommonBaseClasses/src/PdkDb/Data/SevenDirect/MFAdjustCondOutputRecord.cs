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
    public partial class MFAdjustCondOutputRecord : MFOutputBaseRecord {
        
        private bool resultField;
        
        private string adjust_toolField;

        [XmlArrayItemAttribute("ArrayOfAdjustCondOutputRecord")]
        private AdjustCondOutputRecord[] resis_output_listField;

        [XmlArrayItemAttribute("ArrayOfAdjustCondOutputRecord")]
        private AdjustCondOutputRecord[] temperature_output_listField;
        
        public string adjust_tool {
            get {
                return this.adjust_toolField;
            }
            set {
                this.adjust_toolField = value;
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
        
        [XmlArrayItemAttribute("ArrayOfAdjustCondOutputRecord")]
        public AdjustCondOutputRecord[] resis_output_list {
            get {
                return this.resis_output_listField;
            }
            set {
                this.resis_output_listField = value;
            }
        }
        
        [XmlArrayItemAttribute("ArrayOfAdjustCondOutputRecord")]
        public AdjustCondOutputRecord[] temperature_output_list {
            get {
                return this.temperature_output_listField;
            }
            set {
                this.temperature_output_listField = value;
            }
        }
    }
}
