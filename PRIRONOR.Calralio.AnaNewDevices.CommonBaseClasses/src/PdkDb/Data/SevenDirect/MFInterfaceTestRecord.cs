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
    public partial class MFInterfaceTestRecord : MFOutputBaseRecord {
        
        [XmlArrayItemAttribute("ArrayOfInterfaceTestRecord")]
        private InterfaceTestRecord[] result_listField;

        public InterfaceTestRecord[] result_list {
            get {
                return this.result_listField;
            }
            set {
                this.result_listField = value;
            }
        }
    }
}
