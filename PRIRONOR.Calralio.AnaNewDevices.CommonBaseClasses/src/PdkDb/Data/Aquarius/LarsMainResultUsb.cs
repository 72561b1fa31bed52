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
    public class LarsMainResultUsb : GenericRecord
    {
        private string usb_portField;
        private EAquariusStatus detectionField;
        private EAquariusStatus communicationField;

        public string usb_port {
            get { return usb_portField; }
            set { usb_portField = value; }
        }

        public EAquariusStatus detection {
            get { return detectionField; }
            set { detectionField = value; }
        }

        public EAquariusStatus communication {
            get { return communicationField; }
            set { communicationField = value; }
        }
    }
}
