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
    public partial class ChartSectionRecord : GenericRecord {
        
        private string chart_srcField;
        
        private string chart_picture_typeField;
        
        private string chart_widthField;
        
        private string chart_heightField;
        
        private string chart_captionField;
        
        public string chart_src {
            get {
                return this.chart_srcField;
            }
            set {
                this.chart_srcField = value;
            }
        }
        
        public string chart_picture_type {
            get {
                return this.chart_picture_typeField;
            }
            set {
                this.chart_picture_typeField = value;
            }
        }
        
        public string chart_width {
            get {
                return this.chart_widthField;
            }
            set {
                this.chart_widthField = value;
            }
        }
        
        public string chart_height {
            get {
                return this.chart_heightField;
            }
            set {
                this.chart_heightField = value;
            }
        }
        
        public string chart_caption {
            get {
                return this.chart_captionField;
            }
            set {
                this.chart_captionField = value;
            }
        }
    }
}
