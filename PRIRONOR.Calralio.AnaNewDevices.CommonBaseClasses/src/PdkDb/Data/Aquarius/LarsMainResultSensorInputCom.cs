/*
 * Records what was found on one sensor input: the input name, chip id, serial number and sensor
 * type as strings. It also holds two EAquariusStatus results, one for detection and one for a
 * signal check.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsMainResultSensorInputCom : GenericRecord
    {
        private string sensor_inputField;
        private string chip_idField;
        private string snrField;
        private string sensor_typField;
        /// <summary>
        /// detection and signal_check are independent fields, and nothing here ties one to the
        /// other. Both hold the enum's default value until set.
        /// </summary>
        private EAquariusStatus detectionField;
        private EAquariusStatus signal_checkField;

        public string sensor_input {
            get { return sensor_inputField; }
            set { sensor_inputField = value; }
        }

        public string chip_id {
            get { return chip_idField; }
            set { chip_idField = value; }
        }

        public string snr {
            get { return snrField; }
            set { snrField = value; }
        }

        public string sensor_typ {
            get { return sensor_typField; }
            set { sensor_typField = value; }
        }

        public EAquariusStatus detection {
            get { return detectionField; }
            set { detectionField = value; }
        }

        public EAquariusStatus signal_check {
            get { return signal_checkField; }
            set { signal_checkField = value; }
        }
    }
}
