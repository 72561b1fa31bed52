/*
 * Stores one CoulGenerator cable functional test result as a flat GenericRecord that also
 * implements IAquariusResult. It holds the method id, overall status and finish time, and the
 * LarsCoulBoard, LarsTitrator and LarsServiceTool involved. It also holds an impedance value, plus
 * separate statuses and durations for the communication part and the signal-check part. Every
 * number is paired with an ECommonUnit field, so a value means nothing without its unit.
 * Properties are plain storage: nothing here derives overall_status from the two sub-statuses, so
 * whoever fills the record must set it to agree with them.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CoulGeneratorCableFunctionalTestRecord : GenericRecord, IAquariusResult
    {

        private string method_idField;

        /// <summary>
        /// Set independently of communication_status and signal_check_status; writing one never
        /// updates the others.
        /// </summary>
        private EAquariusStatus overall_statusField;

        /// <summary>
        /// Holds DateTime.MinValue until set, so a record whose finish time was never filled still
        /// carries that value rather than null.
        /// </summary>
        private System.DateTime finished_date_timeField;

        /// <summary>
        /// Board, titrator and service tool are stored as references to their own records and stay
        /// null until assigned; callers reading them must expect null.
        /// </summary>
        private LarsCoulBoard coul_boardField;

        private LarsTitrator titratorField;

        private LarsServiceTool service_toolField;

        /// <summary>
        /// The decfloat carries no scale of its own; read it together with impedance_unit.
        /// </summary>
        private decfloat impedanceField;

        private ECommonUnit impedance_unitField;

        private EAquariusStatus communication_statusField;

        private EAquariusStatus signal_check_statusField;

        /// <summary>
        /// An int count whose meaning depends on communication_test_duration_unit. It starts at 0,
        /// so an unset duration looks like a zero-length test.
        /// </summary>
        private int communication_test_durationField;

        private ECommonUnit communication_test_duration_unitField;

        /// <summary>
        /// Paired with signal_check_test_duration_unit in the same way. The two durations can use
        /// different units, so convert before adding or comparing them.
        /// </summary>
        private int signal_check_test_durationField;

        private ECommonUnit signal_check_test_duration_unitField;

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

        public LarsCoulBoard coul_board
        {
            get
            {
                return this.coul_boardField;
            }
            set
            {
                this.coul_boardField = value;
            }
        }

        public LarsTitrator titrator
        {
            get
            {
                return this.titratorField;
            }
            set
            {
                this.titratorField = value;
            }
        }

        public LarsServiceTool service_tool
        {
            get
            {
                return this.service_toolField;
            }
            set
            {
                this.service_toolField = value;
            }
        }

        public decfloat impedance
        {
            get
            {
                return this.impedanceField;
            }
            set
            {
                this.impedanceField = value;
            }
        }

        public ECommonUnit impedance_unit
        {
            get
            {
                return this.impedance_unitField;
            }
            set
            {
                this.impedance_unitField = value;
            }
        }

        public EAquariusStatus communication_status
        {
            get
            {
                return this.communication_statusField;
            }
            set
            {
                this.communication_statusField = value;
            }
        }

        public EAquariusStatus signal_check_status
        {
            get
            {
                return this.signal_check_statusField;
            }
            set
            {
                this.signal_check_statusField = value;
            }
        }

        public int communication_test_duration
        {
            get
            {
                return this.communication_test_durationField;
            }
            set
            {
                this.communication_test_durationField = value;
            }
        }

        public ECommonUnit communication_test_duration_unit
        {
            get
            {
                return this.communication_test_duration_unitField;
            }
            set
            {
                this.communication_test_duration_unitField = value;
            }
        }

        public int signal_check_test_duration
        {
            get
            {
                return this.signal_check_test_durationField;
            }
            set
            {
                this.signal_check_test_durationField = value;
            }
        }

        public ECommonUnit signal_check_test_duration_unit
        {
            get
            {
                return this.signal_check_test_duration_unitField;
            }
            set
            {
                this.signal_check_test_duration_unitField = value;
            }
        }
    }
}
