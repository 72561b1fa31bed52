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
    public partial class MFCalibTestOutputRecord : MFOutputBaseRecord {

        private CalibTestOutputRecord[] output_listField;

        [XmlArrayItemAttribute("ArrayOfCalibTestOutputRecord")]
        public CalibTestOutputRecord[] output_list {
            get {
                return this.output_listField;
            }
            set {
                this.output_listField = value;
            }
        }
    }
}
