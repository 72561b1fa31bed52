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
    public partial class SensorTestOutputRecord : OutputBaseRecord {
        
        private bool resultField;
        
        private decfloat toleranceField;
        
        private ECommonUnit tolerance_unitField;
        
        private EServiceSensorTestType test_typeField;
        
        private EServiceTemperatureType temperature_typeField;
        
        public bool result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }

        public EServiceTemperatureType temperature_type {
            get {
                return this.temperature_typeField;
            }
            set {
                this.temperature_typeField = value;
            }
        }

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
        
        public EServiceSensorTestType test_type {
            get {
                return this.test_typeField;
            }
            set {
                this.test_typeField = value;
            }
        }
    }
}
