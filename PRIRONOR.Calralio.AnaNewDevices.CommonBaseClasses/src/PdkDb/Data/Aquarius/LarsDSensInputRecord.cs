/*
 * Holds three serial-number strings for one sensor input: the sensor, the resistor adapter box and
 * the DVM. Each sits in a private field behind a plain get/set property with no checks, so it
 * stays null until set.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsDSensInputRecord : GenericRecord
    {
        private string sensor_snrField;
        private string resistor_adapter_box_snrField;
        private string dvm_snrField;

        public string sensor_snr {
            get { return sensor_snrField; }
            set { sensor_snrField = value; }
        }

        public string resistor_adapter_box_snr {
            get { return resistor_adapter_box_snrField; }
            set { resistor_adapter_box_snrField = value; }
        }

        public string dvm_snr {
            get { return dvm_snrField; }
            set { dvm_snrField = value; }
        }
    }
}
