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
    public partial class BaselineFlatnessMainResultsRecord : GenericRecord, IBaselineFlatnessMainResultsRecord {
        
        private decfloat max_deviationField;
        
        private EOsmanthusCommonUnit max_deviation_unitField;
        
        private decfloat limitField;
        
        private EOsmanthusCommonUnit limit_unitField;
        
        private EStatus overall_statusField;
        
        public decfloat max_deviation {
            get {
                return this.max_deviationField;
            }
            set {
                this.max_deviationField = value;
            }
        }
        
        public EOsmanthusCommonUnit max_deviation_unit {
            get {
                return this.max_deviation_unitField;
            }
            set {
                this.max_deviation_unitField = value;
            }
        }
        
        public decfloat limit {
            get {
                return this.limitField;
            }
            set {
                this.limitField = value;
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
        
        public EStatus overall_status {
            get {
                return this.overall_statusField;
            }
            set {
                this.overall_statusField = value;
            }
        }
    }
}
