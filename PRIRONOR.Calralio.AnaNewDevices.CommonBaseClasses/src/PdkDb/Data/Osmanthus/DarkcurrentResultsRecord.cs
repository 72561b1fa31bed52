using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus
{
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="")]
    [XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class DarkcurrentResultsRecord : GenericRecord {
        
        private EStatus overall_statusField;

        private string[] darkcurrent_valuesField;
        
        public EStatus overall_status {
            get {
                return this.overall_statusField;
            }
            set {
                this.overall_statusField = value;
            }
        }
        
        [XmlArrayItemAttribute("ArrayOfString")]
        public string[] darkcurrent_values {
            get {
                return this.darkcurrent_valuesField;
            }
            set {
                this.darkcurrent_valuesField = value;
            }
        }
    }
}
