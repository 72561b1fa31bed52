using System;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(Namespace = "")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class LarsIntStirrerRecord : GenericRecord, IAquariusResult, IGenericRecord, IXmlSerializable
    {
        private string method_idField;
        private EAquariusStatus overall_statusField;
        private DateTime finished_date_timeField;
        private bool usage_of_solventField;
        private EAquariusStatus direction_anti_clockwiseField;
        private EAquariusStatus speed_1Field;
        private EAquariusStatus speed_30Field;
        private EAquariusStatus speed_100Field;

        public string method_id {
            get { return method_idField; }
            set { method_idField = value; }
        }

        public EAquariusStatus overall_status {
            get { return overall_statusField; }
            set { overall_statusField = value; }
        }

        public DateTime finished_date_time {
            get { return finished_date_timeField; }
            set { finished_date_timeField = value; }
        }

        public bool usage_of_solvent {
            get { return usage_of_solventField; }
            set { usage_of_solventField = value; }
        }

        public EAquariusStatus direction_anti_clockwise {
            get { return direction_anti_clockwiseField; }
            set { direction_anti_clockwiseField = value; }
        }

        public EAquariusStatus speed_1 {
            get { return speed_1Field; }
            set { speed_1Field = value; }
        }

        public EAquariusStatus speed_30 {
            get { return speed_30Field; }
            set { speed_30Field = value; }
        }

        public EAquariusStatus speed_100 {
            get { return speed_100Field; }
            set { speed_100Field = value; }
        }
    }
}
