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
    public partial class InterfaceTestRecord : GenericRecord {
        
        private EInterfaceItem test_itemField;
        
        private ETestResult test_resultField;
        
        public EInterfaceItem test_item {
            get {
                return this.test_itemField;
            }
            set {
                this.test_itemField = value;
            }
        }
        
        public ETestResult test_result {
            get {
                return this.test_resultField;
            }
            set {
                this.test_resultField = value;
            }
        }
    }
}
