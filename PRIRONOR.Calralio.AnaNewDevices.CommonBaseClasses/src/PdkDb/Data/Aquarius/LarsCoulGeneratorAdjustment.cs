/*
 * Bundles the coul_board_snr and dvm_snr strings with an array of
 * LarsCoulGeneratorAdjustmentInputParameter. Each array entry gives a generator current mode, a
 * replicate count and three int timing values. Unlike most arrays in these records,
 * adjustment_parameters has no XmlArrayItem attribute, so XmlSerializer picks the item element
 * name by its default rule.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsCoulGeneratorAdjustmentInputRecord : GenericRecord
    {
        private string coul_board_snrField;

        private string dvm_snrField;

        /// <summary>
        /// Null until set. Entries are independent, and nothing prevents two entries with the same
        /// generator_current_mode.
        /// </summary>
        private LarsCoulGeneratorAdjustmentInputParameter[] adjustment_parametersField;


        public string coul_board_snr
        {
            get
            {
                return this.coul_board_snrField;
            }
            set
            {
                this.coul_board_snrField = value;
            }
        }

        public string dvm_snr
        {
            get
            {
                return this.dvm_snrField;
            }
            set
            {
                this.dvm_snrField = value;
            }
        }

        public LarsCoulGeneratorAdjustmentInputParameter[] adjustment_parameters
        {
            get
            {
                return this.adjustment_parametersField;
            }
            set
            {
                this.adjustment_parametersField = value;
            }
        }
    }

    /// <summary>
    /// One adjustment setting, stored as plain values with no checks on ranges.
    /// </summary>
    public class LarsCoulGeneratorAdjustmentInputParameter : GenericRecord
    {
        private ELarsCoulGeneratorCurrent generator_current_modeField;

        /// <summary>
        /// An int here, whereas LarsBuretteCalibrationParameters uses long for a field of the same
        /// name.
        /// </summary>
        private int number_of_replicatesField;

        /// <summary>
        /// delay_time, break_time and interval are plain ints with no unit field beside them. Their
        /// unit is set by whichever code reads them, not by this record, and each starts at 0.
        /// </summary>
        private int delay_timeField;

        private int break_timeField;

        private int intervalField;

        public ELarsCoulGeneratorCurrent generator_current_mode
        {
            get
            {
                return this.generator_current_modeField;
            }
            set
            {
                this.generator_current_modeField = value;
            }
        }

        public int number_of_replicates
        {
            get
            {
                return this.number_of_replicatesField;
            }
            set
            {
                this.number_of_replicatesField = value;
            }
        }

        public int delay_time
        {
            get
            {
                return this.delay_timeField;
            }
            set
            {
                this.delay_timeField = value;
            }
        }

        public int break_time
        {
            get
            {
                return this.break_timeField;
            }
            set
            {
                this.break_timeField = value;
            }
        }

        public int interval
        {
            get
            {
                return this.intervalField;
            }
            set
            {
                this.intervalField = value;
            }
        }
    }
}
