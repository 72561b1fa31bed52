/*
 * Stores the result of one polarized DSens calibration run: identifiers, overall status, start and
 * finish times, two software strings, the DVM and sensor used, the resistor adapter box serial,
 * and an array of LarsSensorCalibrationParameters. Properties only store and return values. Order
 * or consistency between them is not enforced here.
 */
using System;
using System.Xml.Serialization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsPolarizedDSensCalibrationRecord : GenericRecord, IAquariusResult, IGenericRecord, IXmlSerializable
    {
        private string method_idField;
        private string test_idField;
        private EAquariusStatus overall_statusField;
        private DateTime begin_date_timeField;
        /// <summary>
        /// The begin and finished times are separate and unchecked, so finished may precede begin.
        /// Both read DateTime.MinValue until set.
        /// </summary>
        private DateTime finished_date_timeField;
        private string titrator_swField;
        private string dsens_swField;
        private LarsDvm dvmField;
        private LarsSensor sensorField;
        /// <summary>
        /// Unlike the DVM, the adapter box is kept only as a serial string, in the same form as
        /// resistor_adapter_box_snr in LarsDSensInputRecord.
        /// </summary>
        private string resistor_adapter_box_snrField;
        private LarsSensorCalibrationParameters[] sequence_calibration_parametersField;

        public string method_id {
            get { return method_idField; }
            set { method_idField = value; }
        }

        public string test_id {
            get { return test_idField; }
            set { test_idField = value; }
        }

        public EAquariusStatus overall_status {
            get { return overall_statusField; }
            set { overall_statusField = value; }
        }

        public DateTime begin_date_time {
            get { return begin_date_timeField; }
            set { begin_date_timeField = value; }
        }

        public DateTime finished_date_time {
            get { return finished_date_timeField; }
            set { finished_date_timeField = value; }
        }

        public string titrator_sw {
            get { return titrator_swField; }
            set { titrator_swField = value; }
        }

        public string dsens_sw {
            get { return dsens_swField; }
            set { dsens_swField = value; }
        }

        public LarsDvm dvm {
            get { return dvmField; }
            set { dvmField = value; }
        }

        public LarsSensor sensor {
            get { return sensorField; }
            set { sensorField = value; }
        }

        public string resistor_adapter_box_snr {
            get { return resistor_adapter_box_snrField; }
            set { resistor_adapter_box_snrField = value; }
        }

        /// <summary>
        /// Where System.Xml.Serialization attributes are applied, each array element gets the XML
        /// name LarsSensorCalibrationParameters. The array starts null and may be empty. It is
        /// returned by reference, so changing an element through the getter changes the record.
        /// </summary>
        [XmlArrayItem("LarsSensorCalibrationParameters")]
        public LarsSensorCalibrationParameters[] sequence_calibration_parameters {
            get { return sequence_calibration_parametersField; }
            set { sequence_calibration_parametersField = value; }
        }
    }
}
