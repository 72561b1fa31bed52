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
    public partial class BaselineFlatnessRawResultsRecord : GenericRecord {
        
        private decfloat wavelengthField;
        
        private EOsmanthusCommonUnit wavelength_unitField;
        
        private decfloat measured_valueField;
        
        private EOsmanthusCommonUnit limit_unitField;
        
        public decfloat wavelength {
            get {
                return this.wavelengthField;
            }
            set {
                this.wavelengthField = value;
            }
        }
        
        public EOsmanthusCommonUnit wavelength_unit {
            get {
                return this.wavelength_unitField;
            }
            set {
                this.wavelength_unitField = value;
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
        
        public EOsmanthusCommonUnit limit_unit {
            get {
                return this.limit_unitField;
            }
            set {
                this.limit_unitField = value;
            }
        }
    }
}
