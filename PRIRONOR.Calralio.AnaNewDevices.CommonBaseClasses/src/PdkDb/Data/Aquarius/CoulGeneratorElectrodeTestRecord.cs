/*
 * Stores one CoulGenerator electrode test result as a flat GenericRecord implementing
 * IAquariusResult. It has the same method id, overall status, finish time, coul board and titrator
 * members as the cable functional test record. It names a LarsCoulGeneratorElectrode instead of a
 * service tool, and it has no duration fields. The impedance is paired with its unit, and the
 * communication and signal-check statuses are stored apart from overall_status. Nothing here
 * derives one status from another, so the code that fills the record keeps them in agreement.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CoulGeneratorElectrodeTestRecord : GenericRecord, IAquariusResult
    {
        private string method_idField;

        /// <summary>
        /// Independent of communication_status and signal_check_status; assigning it has no effect
        /// on them.
        /// </summary>
        private EAquariusStatus overall_statusField;

        /// <summary>
        /// DateTime.MinValue until set.
        /// </summary>
        private System.DateTime finished_date_timeField;

        private LarsCoulBoard coul_boardField;

        private LarsTitrator titratorField;

        /// <summary>
        /// The electrode under test, as its own record. It is null until assigned, so consumers
        /// must expect a missing electrode.
        /// </summary>
        private LarsCoulGeneratorElectrode electrodeField;

        /// <summary>
        /// Meaningful only with impedance_unit; the same number means different things under
        /// different units.
        /// </summary>
        private decfloat impedanceField;

        private ECommonUnit impedance_unitField;

        private EAquariusStatus communication_statusField;

        /// <summary>
        /// Outcome of the signal check alone, kept apart from communication_status so a reader can
        /// tell which part produced a failing overall result.
        /// </summary>
        private EAquariusStatus signal_check_statusField;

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

        public LarsCoulGeneratorElectrode electrode
        {
            get
            {
                return this.electrodeField;
            }
            set
            {
                this.electrodeField = value;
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
    }
}
