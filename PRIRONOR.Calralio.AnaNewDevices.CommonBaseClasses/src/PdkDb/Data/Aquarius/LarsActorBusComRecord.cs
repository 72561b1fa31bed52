using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class LarsActorBusComRecord : GenericRecord, IAquariusResult
    {
        private string method_idField;

        private EAquariusStatus overall_statusField;

        private System.DateTime finished_date_timeField;

        private LarsMainResultActorBusCom[] sequence_main_resultField;

        public string method_id
        {
            get
            {
                return this.method_idField;
            }
            set
            {
                this.method_idField = value;
            }
        }

        public EAquariusStatus overall_status
        {
            get
            {
                return this.overall_statusField;
            }
            set
            {
                this.overall_statusField = value;
            }
        }

        public System.DateTime finished_date_time
        {
            get
            {
                return this.finished_date_timeField;
            }
            set
            {
                this.finished_date_timeField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("LarsMainResultActorBusCom")]
        public LarsMainResultActorBusCom[] sequence_main_result
        {
            get
            {
                return this.sequence_main_resultField;
            }
            set
            {
                this.sequence_main_resultField = value;
            }
        }


    }
}
