/*
 * Holds the limits for coul generator adjustment: lower and upper temperature limits, a maximum
 * relative standard deviation and a maximum adjustment tolerance. Each limit is a decfloat paired
 * with an ECommonUnit. The record only stores values; nothing here checks that lower is below
 * upper, or compares any measurement against a limit. dummy_key is a separate string stored
 * alongside them.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsCoulGeneratorAdjustmentLimitsRecord : GenericRecord
    {
        /// <summary>
        /// A plain string with no link to the limit values; null until set.
        /// </summary>
        private string dummy_keyField;

        /// <summary>
        /// The lower and upper temperature limits each carry their own unit field, so they can be
        /// stored in different units. For example, 20 in one ECommonUnit and 30 in another cannot
        /// be compared until both are converted to one unit.
        /// </summary>
        private decfloat lower_temperature_limitField;

        private ECommonUnit lower_temperature_limit_unitField;

        private decfloat upper_temperature_limitField;

        private ECommonUnit upper_temperature_limit_unitField;

        /// <summary>
        /// Read with max_rel_std_dev_unit; the number alone does not say which scale applies.
        /// </summary>
        private decfloat max_rel_std_devField;

        private ECommonUnit max_rel_std_dev_unitField;

        /// <summary>
        /// Read with max_adjustment_tolerance_unit, and convert a measured deviation to that unit
        /// before comparing against it.
        /// </summary>
        private decfloat max_adjustment_toleranceField;

        private ECommonUnit max_adjustment_tolerance_unitField;

        public string dummy_key
        {
            get
            {
                return this.dummy_keyField;
            }
            set
            {
                this.dummy_keyField = value;
            }
        }

        public decfloat lower_temperature_limit
        {
            get
            {
                return this.lower_temperature_limitField;
            }
            set
            {
                this.lower_temperature_limitField = value;
            }
        }

        public ECommonUnit lower_temperature_limit_unit
        {
            get
            {
                return this.lower_temperature_limit_unitField;
            }
            set
            {
                this.lower_temperature_limit_unitField = value;
            }
        }

        public decfloat upper_temperature_limit
        {
            get
            {
                return this.upper_temperature_limitField;
            }
            set
            {
                this.upper_temperature_limitField = value;
            }
        }

        public ECommonUnit upper_temperature_limit_unit
        {
            get
            {
                return this.upper_temperature_limit_unitField;
            }
            set
            {
                this.upper_temperature_limit_unitField = value;
            }
        }

        public decfloat max_rel_std_dev
        {
            get
            {
                return this.max_rel_std_devField;
            }
            set
            {
                this.max_rel_std_devField = value;
            }
        }

        public ECommonUnit max_rel_std_dev_unit
        {
            get
            {
                return this.max_rel_std_dev_unitField;
            }
            set
            {
                this.max_rel_std_dev_unitField = value;
            }
        }

        public decfloat max_adjustment_tolerance
        {
            get
            {
                return this.max_adjustment_toleranceField;
            }
            set
            {
                this.max_adjustment_toleranceField = value;
            }
        }

        public ECommonUnit max_adjustment_tolerance_unit
        {
            get
            {
                return this.max_adjustment_tolerance_unitField;
            }
            set
            {
                this.max_adjustment_tolerance_unitField = value;
            }
        }
    }
}
