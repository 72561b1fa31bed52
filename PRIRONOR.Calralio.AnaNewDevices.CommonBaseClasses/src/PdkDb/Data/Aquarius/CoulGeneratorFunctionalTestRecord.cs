/*
 * Stores one CoulGenerator functional test result as a flat GenericRecord implementing
 * IAquariusResult. Alongside the method id, overall status, finish time, coul board, titrator and
 * service tool, it holds three measured values with units: impedance, internal generator voltage
 * and internal supply voltage. Communication and signal-check statuses sit beside overall_status.
 * Every measured decfloat has its own ECommonUnit field, so two voltages may arrive in different
 * units. All values are plain storage with no derived or checked fields, so the filler decides
 * overall_status and any limits.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CoulGeneratorFunctionalTestRecord : GenericRecord, IAquariusResult
    {
        private string method_idField;

        /// <summary>
        /// Stored as given; it is not computed from communication_status or signal_check_status.
        /// </summary>
        private EAquariusStatus overall_statusField;

        /// <summary>
        /// DateTime.MinValue until set.
        /// </summary>
        private System.DateTime finished_date_timeField;

        private LarsCoulBoard coul_boardField;

        private LarsTitrator titratorField;

        /// <summary>
        /// Reference to the service tool record; null until assigned.
        /// </summary>
        private LarsServiceTool service_toolField;

        /// <summary>
        /// Read with impedance_unit; the decfloat alone has no scale.
        /// </summary>
        private decfloat impedanceField;

        private ECommonUnit impedance_unitField;

        /// <summary>
        /// Read with internal_generator_voltage_unit. Compare it with internal_supply_voltage only
        /// after bringing both to one unit, because each has its own unit field.
        /// </summary>
        private decfloat internal_generator_voltageField;

        private ECommonUnit internal_generator_voltage_unitField;

        /// <summary>
        /// Read with internal_supply_voltage_unit, which can differ from the generator voltage
        /// unit.
        /// </summary>
        private decfloat internal_supply_voltageField;

        private ECommonUnit internal_supply_voltage_unitField;

        /// <summary>
        /// Communication outcome, stored apart from the signal check so a failing overall result
        /// can be traced to the part that failed.
        /// </summary>
        private EAquariusStatus communication_statusField;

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

        public decfloat internal_generator_voltage
        {
            get
            {
                return this.internal_generator_voltageField;
            }
            set
            {
                this.internal_generator_voltageField = value;
            }
        }

        public ECommonUnit internal_generator_voltage_unit
        {
            get
            {
                return this.internal_generator_voltage_unitField;
            }
            set
            {
                this.internal_generator_voltage_unitField = value;
            }
        }

        public decfloat internal_supply_voltage
        {
            get
            {
                return this.internal_supply_voltageField;
            }
            set
            {
                this.internal_supply_voltageField = value;
            }
        }

        public ECommonUnit internal_supply_voltage_unit
        {
            get
            {
                return this.internal_supply_voltage_unitField;
            }
            set
            {
                this.internal_supply_voltage_unitField = value;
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
