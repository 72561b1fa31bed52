/*
 * Describes one burette as it appears in a result: a connection status, chip_id and snr strings, a
 * reference_burette flag, a volume with its ECommonUnit, and a port count.
 * LarsBuretteCalibrationRecord holds one of these as its burette member. Every value is plain
 * storage with no checks.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsBurette : GenericRecord
    {
        /// <summary>
        /// Holds the enum's zero value until set, so an unfilled record does not record a
        /// connection state of its own choosing.
        /// </summary>
        private EAquariusStatus connectionField;

        private string chip_idField;

        private string snrField;

        /// <summary>
        /// Reads false until set.
        /// </summary>
        private bool reference_buretteField;

        /// <summary>
        /// Has no scale alone; read it with volume_unit, which may differ between burettes.
        /// </summary>
        private decfloat volumeField;

        private ECommonUnit volume_unitField;

        /// <summary>
        /// A long starting at 0 with no upper or lower bound enforced here.
        /// </summary>
        private long number_of_portsField;

        public EAquariusStatus connection
        {
            get
            {
                return this.connectionField;
            }
            set
            {
                this.connectionField = value;
            }
        }

        public string chip_id
        {
            get
            {
                return this.chip_idField;
            }
            set
            {
                this.chip_idField = value;
            }
        }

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

        public bool reference_burette
        {
            get
            {
                return this.reference_buretteField;
            }
            set
            {
                this.reference_buretteField = value;
            }
        }

        public decfloat volume
        {
            get
            {
                return this.volumeField;
            }
            set
            {
                this.volumeField = value;
            }
        }

        public ECommonUnit volume_unit
        {
            get
            {
                return this.volume_unitField;
            }
            set
            {
                this.volume_unitField = value;
            }
        }

        public long number_of_ports
        {
            get
            {
                return this.number_of_portsField;
            }
            set
            {
                this.number_of_portsField = value;
            }
        }
    }
}
