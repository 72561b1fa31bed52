/*
 * Models a burette calibration result in three nested levels. LarsBuretteCalibrationRecord holds
 * the run: ids, overall status, begin and finish times, software strings, the LarsBurette,
 * LarsDDrive and LarsBalanceInputRecord used, and an array of LarsBuretteCalibrationParameters.
 * Each parameters entry gives a replicate count, a relative target volume with its unit, a reset
 * flag and an array of LarsBuretteCalibrationTestPoint. Each test point holds an index, a status
 * and a weight with its unit. Statuses exist at all three levels and are stored independently, so
 * no level is computed from the one below.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    #region LarsBuretteCalibrationRecord
    /// <summary>
    /// Implements IAquariusResult like the CoulGenerator test records, but adds test_id and
    /// begin_date_time, so the run has both a start and a finish time.
    /// </summary>
    public class LarsBuretteCalibrationRecord : GenericRecord, IAquariusResult
    {
        private string method_idField;

        private string test_idField;

        private EAquariusStatus overall_statusField;

        /// <summary>
        /// begin_date_time and finished_date_time are independent; nothing checks that begin comes
        /// before finish, and both hold DateTime.MinValue until set.
        /// </summary>
        private System.DateTime begin_date_timeField;

        private System.DateTime finished_date_timeField;

        /// <summary>
        /// titrator_sw and ddrive_sw are free strings stored as given.
        /// </summary>
        private string titrator_swField;

        private string ddrive_swField;

        private LarsBurette buretteField;

        private LarsDDrive ddriveField;

        /// <summary>
        /// Reuses LarsBalanceInputRecord, so the result carries the balance identity and serial
        /// settings as supplied.
        /// </summary>
        private LarsBalanceInputRecord balanceField;

        /// <summary>
        /// Named sequence_main_result like the array in LarsActorBusComRecord. Entries serialize in
        /// array order, and that order is kept on reading.
        /// </summary>
        private LarsBuretteCalibrationParameters[] sequence_main_resultField;

        public string method_id
        {
            get
            {
                return this.method_idField;
            }
            set
            {
                this.method_idField = value;
            }
        }

        public string test_id
        {
            get
            {
                return this.test_idField;
            }
            set
            {
                this.test_idField = value;
            }
        }

        public EAquariusStatus overall_status
        {
            get
            {
                return this.overall_statusField;
            }
            set
            {
                this.overall_statusField = value;
            }
        }

        public System.DateTime begin_date_time
        {
            get
            {
                return this.begin_date_timeField;
            }
            set
            {
                this.begin_date_timeField = value;
            }
        }

        public System.DateTime finished_date_time
        {
            get
            {
                return this.finished_date_timeField;
            }
            set
            {
                this.finished_date_timeField = value;
            }
        }

        public string titrator_sw
        {
            get
            {
                return this.titrator_swField;
            }
            set
            {
                this.titrator_swField = value;
            }
        }

        public string ddrive_sw
        {
            get
            {
                return this.ddrive_swField;
            }
            set
            {
                this.ddrive_swField = value;
            }
        }

        public LarsBurette burette
        {
            get
            {
                return this.buretteField;
            }
            set
            {
                this.buretteField = value;
            }
        }

        public LarsDDrive ddrive
        {
            get
            {
                return this.ddriveField;
            }
            set
            {
                this.ddriveField = value;
            }
        }

        public LarsBalanceInputRecord balance
        {
            get
            {
                return this.balanceField;
            }
            set
            {
                this.balanceField = value;
            }
        }

        /// <summary>
        /// XmlSerializer names each array item LarsBuretteCalibrationParameters; changing this
        /// string changes the stored XML shape.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("LarsBuretteCalibrationParameters")]
        public LarsBuretteCalibrationParameters[] sequence_main_result
        {
            get
            {
                return this.sequence_main_resultField;
            }
            set
            {
                this.sequence_main_resultField = value;
            }
        }
    }
    #endregion
    #region LarsBuretteCalibrationParameters
    /// <summary>
    /// One entry of sequence_main_result, holding its own status and the test points measured for
    /// it.
    /// </summary>
    public class LarsBuretteCalibrationParameters: GenericRecord
    {
        private EAquariusStatus testField;

        /// <summary>
        /// False until set.
        /// </summary>
        private bool reset_to_zeroField;

        /// <summary>
        /// A long that nothing here compares with the length of test_point. For example, a value of
        /// 5 with three points stored is not detected by this class.
        /// </summary>
        private long number_of_replicatesField;

        /// <summary>
        /// Read with rel_target_volume_unit; the number carries no unit of its own.
        /// </summary>
        private decfloat rel_target_volumeField;

        private ECommonUnit rel_target_volume_unitField;

        private LarsBuretteCalibrationTestPoint[] test_pointField;

        public EAquariusStatus test
        {
            get
            {
                return this.testField;
            }
            set
            {
                this.testField = value;
            }
        }

        public bool reset_to_zero
        {
            get
            {
                return this.reset_to_zeroField;
            }
            set
            {
                this.reset_to_zeroField = value;
            }
        }

        public long number_of_replicates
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

        public decfloat rel_target_volume
        {
            get
            {
                return this.rel_target_volumeField;
            }
            set
            {
                this.rel_target_volumeField = value;
            }
        }

        public ECommonUnit rel_target_volume_unit
        {
            get
            {
                return this.rel_target_volume_unitField;
            }
            set
            {
                this.rel_target_volume_unitField = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes each point as a LarsBuretteCalibrationTestPoint element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("LarsBuretteCalibrationTestPoint")]
        public LarsBuretteCalibrationTestPoint[] test_point
        {
            get
            {
                return this.test_pointField;
            }
            set
            {
                this.test_pointField = value;
            }
        }
    }
    #endregion
    #region LarsBuretteCalibrationTestPoint
    /// <summary>
    /// One measured point inside a parameters entry: its index, status and weight.
    /// </summary>
    public class LarsBuretteCalibrationTestPoint: GenericRecord
    {
        /// <summary>
        /// Stored separately from the point's array position, and nothing keeps the two equal. For
        /// example, the first element may carry index 1 or 0 depending on the filler.
        /// </summary>
        private long indexField;

        private EAquariusStatus testField;

        /// <summary>
        /// Read with weight_unit; two points can carry weights in different units.
        /// </summary>
        private decfloat weightField;

        private ECommonUnit weight_unitField;

        public long index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        public EAquariusStatus test
        {
            get
            {
                return this.testField;
            }
            set
            {
                this.testField = value;
            }
        }

        public decfloat weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
            }
        }

        public ECommonUnit weight_unit
        {
            get
            {
                return this.weight_unitField;
            }
            set
            {
                this.weight_unitField = value;
            }
        }
    }
    #endregion
}
