/*
 * Describes one balance and its serial line settings. It holds the identifying strings snr and
 * info, a connected flag, a balance type, and five serial parameters: baud rate, data bits, stop
 * bits, parity and flow control, each as its own enum. Settings are stored independently, and
 * nothing checks that the combination suits the balance. LarsBuretteCalibrationRecord uses this
 * type for its balance member, so the result keeps the port settings exactly as supplied.
 */
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{

    public class LarsBalanceInputRecord : GenericRecord
    {

        /// <summary>
        /// Null until set; stored as given with no format check.
        /// </summary>
        private string snrField;

        private string infoField;

        /// <summary>
        /// Defaults to false, so a freshly built record reads as not connected until a caller sets
        /// it.
        /// </summary>
        private bool connectedField;

        private EBalanceType balance_typeField;

        /// <summary>
        /// Each serial enum starts at its zero value until set. A port needs all five settings
        /// together, so set baud rate, data bits, stop bits, parity and flow control as one group.
        /// </summary>
        private EBaudRate baud_rateField;

        private EDataBits data_bitsField;

        private EStopBits stop_bitsField;

        private EParity parityField;

        private EFlowControl flow_controlField;

        public string snr
        {
            get
            {
                return this.snrField;
            }
            set
            {
                this.snrField = value;
            }
        }

        public string info
        {
            get
            {
                return this.infoField;
            }
            set
            {
                this.infoField = value;
            }
        }

        public bool connected
        {
            get
            {
                return this.connectedField;
            }
            set
            {
                this.connectedField = value;
            }
        }

        public EBalanceType balance_type
        {
            get
            {
                return this.balance_typeField;
            }
            set
            {
                this.balance_typeField = value;
            }
        }

        public EBaudRate baud_rate
        {
            get
            {
                return this.baud_rateField;
            }
            set
            {
                this.baud_rateField = value;
            }
        }

        public EDataBits data_bits
        {
            get
            {
                return this.data_bitsField;
            }
            set
            {
                this.data_bitsField = value;
            }
        }

        public EStopBits stop_bits
        {
            get
            {
                return this.stop_bitsField;
            }
            set
            {
                this.stop_bitsField = value;
            }
        }

        public EParity parity
        {
            get
            {
                return this.parityField;
            }
            set
            {
                this.parityField = value;
            }
        }

        public EFlowControl flow_control
        {
            get
            {
                return this.flow_controlField;
            }
            set
            {
                this.flow_controlField = value;
            }
        }
    }
}
