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
    public class LarsMainResultActorBusCom : GenericRecord
    {
        private string actor_busField;
        private EAquariusStatus detectionField;
        private string chip_idField;
        private string snrField;
        private string actor_typeField;

        public string actor_bus {
            get { return actor_busField; }
            set { actor_busField = value; }
        }

        public EAquariusStatus detection {
            get { return detectionField; }
            set { detectionField = value; }
        }

        public string chip_id {
            get { return chip_idField; }
            set { chip_idField = value; }
        }

        public string snr {
            get { return snrField; }
            set { snrField = value; }
        }

        public string actor_type {
            get { return actor_typeField; }
            set { actor_typeField = value; }
        }
    }
}
