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
    [XmlTypeAttribute(Namespace="sevendirect")]
    [XmlRootAttribute("ServiceValuesRecord", Namespace="sevendirect", IsNullable=false)]
    public partial class ServiceValuesRecord : GenericRecord {
        
        private string resistor_designationField;
        
        private EServiceTemperatureType resistor_typeField;
        
        private decfloat nominal_valueField;
        
        private decfloat certified_valueField;
        
        private EServiceResistorUnit unitField;
        
        public string resistor_designation {
            get {
                return this.resistor_designationField;
            }
            set {
                this.resistor_designationField = value;
            }
        }
        
        public EServiceTemperatureType resistor_type {
            get {
                return this.resistor_typeField;
            }
            set {
                this.resistor_typeField = value;
            }
        }
        
        public decfloat nominal_value {
            get {
                return this.nominal_valueField;
            }
            set {
                this.nominal_valueField = value;
            }
        }
        
        public decfloat certified_value {
            get {
                return this.certified_valueField;
            }
            set {
                this.certified_valueField = value;
            }
        }
        
        public EServiceResistorUnit unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
    }
}
