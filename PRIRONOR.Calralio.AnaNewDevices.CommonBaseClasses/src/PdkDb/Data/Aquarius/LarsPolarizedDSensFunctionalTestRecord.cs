/*
 * Holds the results of one functional test run as a flat set of stored values. The first members
 * are a method id, an overall status, a finish time, and the sensor and dvm the run used. After
 * them come fifteen measurement groups of six members each: value, lower limit, upper limit, unit,
 * status, and a flag saying whether the group counts toward the overall status. Every member is a
 * field behind a property that only passes values through, so the class decides nothing. The code
 * that fills a record must set each status and the overall status itself. The IXmlSerializable
 * members come from GenericRecord, since this class defines none of them.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
    
    
    /// <summary>
    /// There is no constructor, so a new record starts with every field at its default. method_id
    /// and sensor are null, finished_date_time is DateTime.MinValue, and all fifteen
    /// included_in_overall_status flags are false. A record read back before it is filled therefore
    /// shows every measurement as not included.
    /// </summary>
    public class LarsPolarizedDSensFunctionalTestRecord : GenericRecord, IAquariusResult, IGenericRecord, System.Xml.Serialization.IXmlSerializable {
        
        /// <summary>
        /// Stored exactly as assigned, with no trimming and no null or empty check, so a record
        /// that was never given an id returns null here.
        /// </summary>
        private string method_idField;
        
        /// <summary>
        /// Held apart from the fifteen per-measurement status fields and not derived from them
        /// anywhere in this class. Changing dvm_value_ipol_diff_status, for example, leaves this
        /// field as it was. The code that fills the record has to set it to agree with the
        /// measurements it marked as included.
        /// </summary>
        private EAquariusStatus overall_statusField;
        
        /// <summary>
        /// A DateTime value type, so it cannot be null, and a record that was never given a time
        /// reports DateTime.MinValue. The Kind of the assigned value is kept as is, with no
        /// conversion between local time and UTC.
        /// </summary>
        private System.DateTime finished_date_timeField;
        
        /// <summary>
        /// LarsSensor is a class, so this field keeps the reference the caller assigns. Later
        /// changes to that same LarsSensor object, such as a new chip_id, show through this record
        /// too.
        /// </summary>
        private LarsSensor sensorField;
        
        /// <summary>
        /// Holds the LarsDvm assigned to the record. Nothing in this class links it to the
        /// dvm_value_ measurement groups below, which are filled independently of it.
        /// </summary>
        private LarsDvm dvmField;
        
        /// <summary>
        /// First of the fifteen measurement groups. Each group has six fields named after one
        /// measurement: the value, limit_min, limit_max, unit, status and
        /// included_in_overall_status. No field is shared between groups. No code here compares the
        /// value with its limits, so a value of 7 stored with limits 1 and 5 keeps whatever status
        /// the caller assigned.
        /// </summary>
        private decfloat dvm_value_ipol_diffField;
        
        private decfloat dvm_value_ipol_diff_limit_minField;
        
        private decfloat dvm_value_ipol_diff_limit_maxField;
        
        private ECommonUnit dvm_value_ipol_diff_unitField;
        
        private EAquariusStatus dvm_value_ipol_diff_statusField;
        /// <summary>
        /// A plain bool with no initializer, so it is false until set. This class reads none of the
        /// fifteen flags, and toggling one changes neither overall_status nor the group's own
        /// status.
        /// </summary>
        private bool dvm_value_ipol_diff_included_in_overall_statusField;
        
        /// <summary>
        /// The adc_ group for ipol_diff has its own limits and unit, unrelated to the dvm_ group
        /// above. A dvm_ reading in one unit and an adc_ reading in another are both accepted, so
        /// comparing the two means reading both unit fields first.
        /// </summary>
        private decfloat adc_value_ipol_diffField;
        
        private decfloat adc_value_ipol_diff_limit_minField;
        
        private decfloat adc_value_ipol_diff_limit_maxField;
        
        private ECommonUnit adc_value_ipol_diff_unitField;
        
        private EAquariusStatus adc_value_ipol_diff_statusField;
        private bool adc_value_ipol_diff_included_in_overall_statusField;
        
        /// <summary>
        /// The ipol_zero groups repeat the six-field layout of the ipol_diff groups. Zero and diff
        /// values are stored independently, and nothing in this class relates one to the other.
        /// </summary>
        private decfloat dvm_value_ipol_zeroField;
        
        private decfloat dvm_value_ipol_zero_limit_minField;
        
        private decfloat dvm_value_ipol_zero_limit_maxField;
        
        private ECommonUnit dvm_value_ipol_zero_unitField;
        
        private EAquariusStatus dvm_value_ipol_zero_statusField;
        private bool dvm_value_ipol_zero_included_in_overall_statusField;
        
        private decfloat adc_value_ipol_zeroField;
        
        private decfloat adc_value_ipol_zero_limit_minField;
        
        private decfloat adc_value_ipol_zero_limit_maxField;
        
        private ECommonUnit adc_value_ipol_zero_unitField;
        
        private EAquariusStatus adc_value_ipol_zero_statusField;
        private bool adc_value_ipol_zero_included_in_overall_statusField;
        
        /// <summary>
        /// The upol groups mirror the four ipol groups one for one, with the same dvm_/adc_ and
        /// diff/zero pairing, which makes eight of the fifteen groups in all.
        /// </summary>
        private decfloat dvm_value_upol_diffField;
        
        private decfloat dvm_value_upol_diff_limit_minField;
        
        private decfloat dvm_value_upol_diff_limit_maxField;
        
        private ECommonUnit dvm_value_upol_diff_unitField;
        
        private EAquariusStatus dvm_value_upol_diff_statusField;
        private bool dvm_value_upol_diff_included_in_overall_statusField;
        
        private decfloat adc_value_upol_diffField;
        
        private decfloat adc_value_upol_diff_limit_minField;
        
        private decfloat adc_value_upol_diff_limit_maxField;
        
        private ECommonUnit adc_value_upol_diff_unitField;
        
        private EAquariusStatus adc_value_upol_diff_statusField;
        private bool adc_value_upol_diff_included_in_overall_statusField;
        
        private decfloat dvm_value_upol_zeroField;
        
        private decfloat dvm_value_upol_zero_limit_minField;
        
        private decfloat dvm_value_upol_zero_limit_maxField;
        
        private ECommonUnit dvm_value_upol_zero_unitField;
        
        private EAquariusStatus dvm_value_upol_zero_statusField;
        private bool dvm_value_upol_zero_included_in_overall_statusField;
        
        private decfloat adc_value_upol_zeroField;
        
        private decfloat adc_value_upol_zero_limit_minField;
        
        private decfloat adc_value_upol_zero_limit_maxField;
        
        private ECommonUnit adc_value_upol_zero_unitField;
        
        private EAquariusStatus adc_value_upol_zero_statusField;
        private bool adc_value_upol_zero_included_in_overall_statusField;
        
        /// <summary>
        /// The two analog_supply groups exist only with a dvm_ prefix, with no adc_ counterpart.
        /// Code that walks dvm_/adc_ pairs must therefore treat these, imp_freq and the two ac
        /// groups as single groups.
        /// </summary>
        private decfloat dvm_value_analog_supply_ipolField;
        
        private decfloat dvm_value_analog_supply_ipol_limit_minField;
        
        private decfloat dvm_value_analog_supply_ipol_limit_maxField;
        
        private ECommonUnit dvm_value_analog_supply_ipol_unitField;
        
        private EAquariusStatus dvm_value_analog_supply_ipol_statusField;
        private bool dvm_value_analog_supply_ipol_included_in_overall_statusField;
        
        private decfloat dvm_value_analog_supply_upolField;
        
        private decfloat dvm_value_analog_supply_upol_limit_minField;
        
        private decfloat dvm_value_analog_supply_upol_limit_maxField;
        
        private ECommonUnit dvm_value_analog_supply_upol_unitField;
        
        private EAquariusStatus dvm_value_analog_supply_upol_statusField;
        private bool dvm_value_analog_supply_upol_included_in_overall_statusField;
        
        /// <summary>
        /// dvm_value_imp_freq is a decfloat like every other measurement value, not an integer
        /// count. Its limits are stored exactly as the caller supplies them, with no check against
        /// its unit field.
        /// </summary>
        private decfloat dvm_value_imp_freqField;
        
        private decfloat dvm_value_imp_freq_limit_minField;
        
        private decfloat dvm_value_imp_freq_limit_maxField;
        
        private ECommonUnit dvm_value_imp_freq_unitField;
        
        private EAquariusStatus dvm_value_imp_freq_statusField;
        private bool dvm_value_imp_freq_included_in_overall_statusField;
        
        /// <summary>
        /// ac_high and ac_low are separate groups, each with its own limits. The class does not
        /// require ac_high to be above ac_low, so any pair of values is stored as given.
        /// </summary>
        private decfloat dvm_value_ac_highField;
        
        private decfloat dvm_value_ac_high_limit_minField;
        
        private decfloat dvm_value_ac_high_limit_maxField;
        
        private ECommonUnit dvm_value_ac_high_unitField;
        
        private EAquariusStatus dvm_value_ac_high_statusField;
        private bool dvm_value_ac_high_included_in_overall_statusField;
        
        private decfloat dvm_value_ac_lowField;
        
        private decfloat dvm_value_ac_low_limit_minField;
        
        private decfloat dvm_value_ac_low_limit_maxField;
        
        private ECommonUnit dvm_value_ac_low_unitField;
        
        private EAquariusStatus dvm_value_ac_low_statusField;
        private bool dvm_value_ac_low_included_in_overall_statusField;
        
        /// <summary>
        /// mag and phase are the only adc_ groups with no dvm_ counterpart. That brings the total
        /// to fifteen: eight paired ipol/upol groups, five dvm_-only groups and two adc_-only
        /// groups.
        /// </summary>
        private decfloat adc_value_magField;
        
        private decfloat adc_value_mag_limit_minField;
        
        private decfloat adc_value_mag_limit_maxField;
        
        private ECommonUnit adc_value_mag_unitField;
        
        private EAquariusStatus adc_value_mag_statusField;
        private bool adc_value_mag_included_in_overall_statusField;
        
        private decfloat adc_value_phaseField;
        
        private decfloat adc_value_phase_limit_minField;
        
        private decfloat adc_value_phase_limit_maxField;
        
        private ECommonUnit adc_value_phase_unitField;
        
        private EAquariusStatus adc_value_phase_statusField;
        private bool adc_value_phase_included_in_overall_statusField;

    /// <summary>
    /// Each property from here on reads and writes its backing field directly, with no validation,
    /// no defaulting and no change notification. A value that is set is the value read back. The
    /// properties appear in the same order as the fields above.
    /// </summary>
    public string method_id {
        get {
            return this.method_idField;
        }
        set {
            this.method_idField = value;
        }
    }

    /// <summary>
    /// Assigning this property is the only way overall_status changes; none of the per-measurement
    /// setters below touches it.
    /// </summary>
    public EAquariusStatus overall_status {
        get {
            return this.overall_statusField;
        }
        set {
            this.overall_statusField = value;
        }
    }

    public System.DateTime finished_date_time {
        get {
            return this.finished_date_timeField;
        }
        set {
            this.finished_date_timeField = value;
        }
    }

    /// <summary>
    /// Null is accepted and replaces any earlier sensor. The record then carries no sensor identity
    /// at all, because unlike the cable test record it has no separate chip_id or snr fields.
    /// </summary>
    public LarsSensor sensor {
        get {
            return this.sensorField;
        }
        set {
            this.sensorField = value;
        }
    }

    public LarsDvm dvm {
        get {
            return this.dvmField;
        }
        set {
            this.dvmField = value;
        }
    }

    /// <summary>
    /// Setting the value leaves dvm_value_ipol_diff_status untouched. If a new reading replaces an
    /// old one and the status is not set again, the record keeps the status of the earlier reading.
    /// </summary>
    public decfloat dvm_value_ipol_diff {
        get {
            return this.dvm_value_ipol_diffField;
        }
        set {
            this.dvm_value_ipol_diffField = value;
        }
    }

    /// <summary>
    /// limit_min and limit_max are set independently and never checked against each other. A
    /// limit_min of 6 with a limit_max of 4 is stored as is, so any range check on a filled record
    /// has to allow for that.
    /// </summary>
    public decfloat dvm_value_ipol_diff_limit_min {
        get {
            return this.dvm_value_ipol_diff_limit_minField;
        }
        set {
            this.dvm_value_ipol_diff_limit_minField = value;
        }
    }

    public decfloat dvm_value_ipol_diff_limit_max {
        get {
            return this.dvm_value_ipol_diff_limit_maxField;
        }
        set {
            this.dvm_value_ipol_diff_limit_maxField = value;
        }
    }

    /// <summary>
    /// The unit is a separate value, not part of the number. Changing dvm_value_ipol_diff_unit does
    /// not rescale dvm_value_ipol_diff or its limits, so a value of 500 still reads 500 after the
    /// unit is switched.
    /// </summary>
    public ECommonUnit dvm_value_ipol_diff_unit {
        get {
            return this.dvm_value_ipol_diff_unitField;
        }
        set {
            this.dvm_value_ipol_diff_unitField = value;
        }
    }

    /// <summary>
    /// Status and included flag are independent. A group can carry any status while its flag says
    /// it does not count toward overall_status, and the reverse is also possible.
    /// </summary>
    public EAquariusStatus dvm_value_ipol_diff_status {
        get {
            return this.dvm_value_ipol_diff_statusField;
        }
        set {
            this.dvm_value_ipol_diff_statusField = value;
        }
    }

    public bool dvm_value_ipol_diff_included_in_overall_status {
        get {
            return this.dvm_value_ipol_diff_included_in_overall_statusField;
        }
        set {
            this.dvm_value_ipol_diff_included_in_overall_statusField = value;
        }
    }

    public decfloat adc_value_ipol_diff {
        get {
            return this.adc_value_ipol_diffField;
        }
        set {
            this.adc_value_ipol_diffField = value;
        }
    }

    public decfloat adc_value_ipol_diff_limit_min {
        get {
            return this.adc_value_ipol_diff_limit_minField;
        }
        set {
            this.adc_value_ipol_diff_limit_minField = value;
        }
    }

    public decfloat adc_value_ipol_diff_limit_max {
        get {
            return this.adc_value_ipol_diff_limit_maxField;
        }
        set {
            this.adc_value_ipol_diff_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_ipol_diff_unit {
        get {
            return this.adc_value_ipol_diff_unitField;
        }
        set {
            this.adc_value_ipol_diff_unitField = value;
        }
    }

    public EAquariusStatus adc_value_ipol_diff_status {
        get {
            return this.adc_value_ipol_diff_statusField;
        }
        set {
            this.adc_value_ipol_diff_statusField = value;
        }
    }

    public bool adc_value_ipol_diff_included_in_overall_status {
        get {
            return this.adc_value_ipol_diff_included_in_overall_statusField;
        }
        set {
            this.adc_value_ipol_diff_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_ipol_zero {
        get {
            return this.dvm_value_ipol_zeroField;
        }
        set {
            this.dvm_value_ipol_zeroField = value;
        }
    }

    public decfloat dvm_value_ipol_zero_limit_min {
        get {
            return this.dvm_value_ipol_zero_limit_minField;
        }
        set {
            this.dvm_value_ipol_zero_limit_minField = value;
        }
    }

    public decfloat dvm_value_ipol_zero_limit_max {
        get {
            return this.dvm_value_ipol_zero_limit_maxField;
        }
        set {
            this.dvm_value_ipol_zero_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_ipol_zero_unit {
        get {
            return this.dvm_value_ipol_zero_unitField;
        }
        set {
            this.dvm_value_ipol_zero_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_ipol_zero_status {
        get {
            return this.dvm_value_ipol_zero_statusField;
        }
        set {
            this.dvm_value_ipol_zero_statusField = value;
        }
    }

    public bool dvm_value_ipol_zero_included_in_overall_status {
        get {
            return this.dvm_value_ipol_zero_included_in_overall_statusField;
        }
        set {
            this.dvm_value_ipol_zero_included_in_overall_statusField = value;
        }
    }

    public decfloat adc_value_ipol_zero {
        get {
            return this.adc_value_ipol_zeroField;
        }
        set {
            this.adc_value_ipol_zeroField = value;
        }
    }

    public decfloat adc_value_ipol_zero_limit_min {
        get {
            return this.adc_value_ipol_zero_limit_minField;
        }
        set {
            this.adc_value_ipol_zero_limit_minField = value;
        }
    }

    public decfloat adc_value_ipol_zero_limit_max {
        get {
            return this.adc_value_ipol_zero_limit_maxField;
        }
        set {
            this.adc_value_ipol_zero_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_ipol_zero_unit {
        get {
            return this.adc_value_ipol_zero_unitField;
        }
        set {
            this.adc_value_ipol_zero_unitField = value;
        }
    }

    public EAquariusStatus adc_value_ipol_zero_status {
        get {
            return this.adc_value_ipol_zero_statusField;
        }
        set {
            this.adc_value_ipol_zero_statusField = value;
        }
    }

    public bool adc_value_ipol_zero_included_in_overall_status {
        get {
            return this.adc_value_ipol_zero_included_in_overall_statusField;
        }
        set {
            this.adc_value_ipol_zero_included_in_overall_statusField = value;
        }
    }

    /// <summary>
    /// The upol properties repeat the ipol property set line for line. The groups share no helper,
    /// so a change to one group's accessors has to be repeated by hand in each of the other
    /// fourteen.
    /// </summary>
    public decfloat dvm_value_upol_diff {
        get {
            return this.dvm_value_upol_diffField;
        }
        set {
            this.dvm_value_upol_diffField = value;
        }
    }

    public decfloat dvm_value_upol_diff_limit_min {
        get {
            return this.dvm_value_upol_diff_limit_minField;
        }
        set {
            this.dvm_value_upol_diff_limit_minField = value;
        }
    }

    public decfloat dvm_value_upol_diff_limit_max {
        get {
            return this.dvm_value_upol_diff_limit_maxField;
        }
        set {
            this.dvm_value_upol_diff_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_upol_diff_unit {
        get {
            return this.dvm_value_upol_diff_unitField;
        }
        set {
            this.dvm_value_upol_diff_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_upol_diff_status {
        get {
            return this.dvm_value_upol_diff_statusField;
        }
        set {
            this.dvm_value_upol_diff_statusField = value;
        }
    }

    public bool dvm_value_upol_diff_included_in_overall_status {
        get {
            return this.dvm_value_upol_diff_included_in_overall_statusField;
        }
        set {
            this.dvm_value_upol_diff_included_in_overall_statusField = value;
        }
    }

    public decfloat adc_value_upol_diff {
        get {
            return this.adc_value_upol_diffField;
        }
        set {
            this.adc_value_upol_diffField = value;
        }
    }

    public decfloat adc_value_upol_diff_limit_min {
        get {
            return this.adc_value_upol_diff_limit_minField;
        }
        set {
            this.adc_value_upol_diff_limit_minField = value;
        }
    }

    public decfloat adc_value_upol_diff_limit_max {
        get {
            return this.adc_value_upol_diff_limit_maxField;
        }
        set {
            this.adc_value_upol_diff_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_upol_diff_unit {
        get {
            return this.adc_value_upol_diff_unitField;
        }
        set {
            this.adc_value_upol_diff_unitField = value;
        }
    }

    public EAquariusStatus adc_value_upol_diff_status {
        get {
            return this.adc_value_upol_diff_statusField;
        }
        set {
            this.adc_value_upol_diff_statusField = value;
        }
    }

    public bool adc_value_upol_diff_included_in_overall_status {
        get {
            return this.adc_value_upol_diff_included_in_overall_statusField;
        }
        set {
            this.adc_value_upol_diff_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_upol_zero {
        get {
            return this.dvm_value_upol_zeroField;
        }
        set {
            this.dvm_value_upol_zeroField = value;
        }
    }

    public decfloat dvm_value_upol_zero_limit_min {
        get {
            return this.dvm_value_upol_zero_limit_minField;
        }
        set {
            this.dvm_value_upol_zero_limit_minField = value;
        }
    }

    public decfloat dvm_value_upol_zero_limit_max {
        get {
            return this.dvm_value_upol_zero_limit_maxField;
        }
        set {
            this.dvm_value_upol_zero_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_upol_zero_unit {
        get {
            return this.dvm_value_upol_zero_unitField;
        }
        set {
            this.dvm_value_upol_zero_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_upol_zero_status {
        get {
            return this.dvm_value_upol_zero_statusField;
        }
        set {
            this.dvm_value_upol_zero_statusField = value;
        }
    }

    public bool dvm_value_upol_zero_included_in_overall_status {
        get {
            return this.dvm_value_upol_zero_included_in_overall_statusField;
        }
        set {
            this.dvm_value_upol_zero_included_in_overall_statusField = value;
        }
    }

    public decfloat adc_value_upol_zero {
        get {
            return this.adc_value_upol_zeroField;
        }
        set {
            this.adc_value_upol_zeroField = value;
        }
    }

    public decfloat adc_value_upol_zero_limit_min {
        get {
            return this.adc_value_upol_zero_limit_minField;
        }
        set {
            this.adc_value_upol_zero_limit_minField = value;
        }
    }

    public decfloat adc_value_upol_zero_limit_max {
        get {
            return this.adc_value_upol_zero_limit_maxField;
        }
        set {
            this.adc_value_upol_zero_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_upol_zero_unit {
        get {
            return this.adc_value_upol_zero_unitField;
        }
        set {
            this.adc_value_upol_zero_unitField = value;
        }
    }

    public EAquariusStatus adc_value_upol_zero_status {
        get {
            return this.adc_value_upol_zero_statusField;
        }
        set {
            this.adc_value_upol_zero_statusField = value;
        }
    }

    public bool adc_value_upol_zero_included_in_overall_status {
        get {
            return this.adc_value_upol_zero_included_in_overall_statusField;
        }
        set {
            this.adc_value_upol_zero_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_analog_supply_ipol {
        get {
            return this.dvm_value_analog_supply_ipolField;
        }
        set {
            this.dvm_value_analog_supply_ipolField = value;
        }
    }

    public decfloat dvm_value_analog_supply_ipol_limit_min {
        get {
            return this.dvm_value_analog_supply_ipol_limit_minField;
        }
        set {
            this.dvm_value_analog_supply_ipol_limit_minField = value;
        }
    }

    public decfloat dvm_value_analog_supply_ipol_limit_max {
        get {
            return this.dvm_value_analog_supply_ipol_limit_maxField;
        }
        set {
            this.dvm_value_analog_supply_ipol_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_analog_supply_ipol_unit {
        get {
            return this.dvm_value_analog_supply_ipol_unitField;
        }
        set {
            this.dvm_value_analog_supply_ipol_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_analog_supply_ipol_status {
        get {
            return this.dvm_value_analog_supply_ipol_statusField;
        }
        set {
            this.dvm_value_analog_supply_ipol_statusField = value;
        }
    }

    public bool dvm_value_analog_supply_ipol_included_in_overall_status {
        get {
            return this.dvm_value_analog_supply_ipol_included_in_overall_statusField;
        }
        set {
            this.dvm_value_analog_supply_ipol_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_analog_supply_upol {
        get {
            return this.dvm_value_analog_supply_upolField;
        }
        set {
            this.dvm_value_analog_supply_upolField = value;
        }
    }

    public decfloat dvm_value_analog_supply_upol_limit_min {
        get {
            return this.dvm_value_analog_supply_upol_limit_minField;
        }
        set {
            this.dvm_value_analog_supply_upol_limit_minField = value;
        }
    }

    public decfloat dvm_value_analog_supply_upol_limit_max {
        get {
            return this.dvm_value_analog_supply_upol_limit_maxField;
        }
        set {
            this.dvm_value_analog_supply_upol_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_analog_supply_upol_unit {
        get {
            return this.dvm_value_analog_supply_upol_unitField;
        }
        set {
            this.dvm_value_analog_supply_upol_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_analog_supply_upol_status {
        get {
            return this.dvm_value_analog_supply_upol_statusField;
        }
        set {
            this.dvm_value_analog_supply_upol_statusField = value;
        }
    }

    public bool dvm_value_analog_supply_upol_included_in_overall_status {
        get {
            return this.dvm_value_analog_supply_upol_included_in_overall_statusField;
        }
        set {
            this.dvm_value_analog_supply_upol_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_imp_freq {
        get {
            return this.dvm_value_imp_freqField;
        }
        set {
            this.dvm_value_imp_freqField = value;
        }
    }

    public decfloat dvm_value_imp_freq_limit_min {
        get {
            return this.dvm_value_imp_freq_limit_minField;
        }
        set {
            this.dvm_value_imp_freq_limit_minField = value;
        }
    }

    public decfloat dvm_value_imp_freq_limit_max {
        get {
            return this.dvm_value_imp_freq_limit_maxField;
        }
        set {
            this.dvm_value_imp_freq_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_imp_freq_unit {
        get {
            return this.dvm_value_imp_freq_unitField;
        }
        set {
            this.dvm_value_imp_freq_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_imp_freq_status {
        get {
            return this.dvm_value_imp_freq_statusField;
        }
        set {
            this.dvm_value_imp_freq_statusField = value;
        }
    }

    public bool dvm_value_imp_freq_included_in_overall_status {
        get {
            return this.dvm_value_imp_freq_included_in_overall_statusField;
        }
        set {
            this.dvm_value_imp_freq_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_ac_high {
        get {
            return this.dvm_value_ac_highField;
        }
        set {
            this.dvm_value_ac_highField = value;
        }
    }

    public decfloat dvm_value_ac_high_limit_min {
        get {
            return this.dvm_value_ac_high_limit_minField;
        }
        set {
            this.dvm_value_ac_high_limit_minField = value;
        }
    }

    public decfloat dvm_value_ac_high_limit_max {
        get {
            return this.dvm_value_ac_high_limit_maxField;
        }
        set {
            this.dvm_value_ac_high_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_ac_high_unit {
        get {
            return this.dvm_value_ac_high_unitField;
        }
        set {
            this.dvm_value_ac_high_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_ac_high_status {
        get {
            return this.dvm_value_ac_high_statusField;
        }
        set {
            this.dvm_value_ac_high_statusField = value;
        }
    }

    public bool dvm_value_ac_high_included_in_overall_status {
        get {
            return this.dvm_value_ac_high_included_in_overall_statusField;
        }
        set {
            this.dvm_value_ac_high_included_in_overall_statusField = value;
        }
    }

    public decfloat dvm_value_ac_low {
        get {
            return this.dvm_value_ac_lowField;
        }
        set {
            this.dvm_value_ac_lowField = value;
        }
    }

    public decfloat dvm_value_ac_low_limit_min {
        get {
            return this.dvm_value_ac_low_limit_minField;
        }
        set {
            this.dvm_value_ac_low_limit_minField = value;
        }
    }

    public decfloat dvm_value_ac_low_limit_max {
        get {
            return this.dvm_value_ac_low_limit_maxField;
        }
        set {
            this.dvm_value_ac_low_limit_maxField = value;
        }
    }

    public ECommonUnit dvm_value_ac_low_unit {
        get {
            return this.dvm_value_ac_low_unitField;
        }
        set {
            this.dvm_value_ac_low_unitField = value;
        }
    }

    public EAquariusStatus dvm_value_ac_low_status {
        get {
            return this.dvm_value_ac_low_statusField;
        }
        set {
            this.dvm_value_ac_low_statusField = value;
        }
    }

    public bool dvm_value_ac_low_included_in_overall_status {
        get {
            return this.dvm_value_ac_low_included_in_overall_statusField;
        }
        set {
            this.dvm_value_ac_low_included_in_overall_statusField = value;
        }
    }

    /// <summary>
    /// adc_value_mag and adc_value_phase are stored as two separate numbers. No code here combines
    /// them or checks that both are set together, so a record can carry one without the other.
    /// </summary>
    public decfloat adc_value_mag {
        get {
            return this.adc_value_magField;
        }
        set {
            this.adc_value_magField = value;
        }
    }

    public decfloat adc_value_mag_limit_min {
        get {
            return this.adc_value_mag_limit_minField;
        }
        set {
            this.adc_value_mag_limit_minField = value;
        }
    }

    public decfloat adc_value_mag_limit_max {
        get {
            return this.adc_value_mag_limit_maxField;
        }
        set {
            this.adc_value_mag_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_mag_unit {
        get {
            return this.adc_value_mag_unitField;
        }
        set {
            this.adc_value_mag_unitField = value;
        }
    }

    public EAquariusStatus adc_value_mag_status {
        get {
            return this.adc_value_mag_statusField;
        }
        set {
            this.adc_value_mag_statusField = value;
        }
    }

    public bool adc_value_mag_included_in_overall_status {
        get {
            return this.adc_value_mag_included_in_overall_statusField;
        }
        set {
            this.adc_value_mag_included_in_overall_statusField = value;
        }
    }

    public decfloat adc_value_phase {
        get {
            return this.adc_value_phaseField;
        }
        set {
            this.adc_value_phaseField = value;
        }
    }

    public decfloat adc_value_phase_limit_min {
        get {
            return this.adc_value_phase_limit_minField;
        }
        set {
            this.adc_value_phase_limit_minField = value;
        }
    }

    public decfloat adc_value_phase_limit_max {
        get {
            return this.adc_value_phase_limit_maxField;
        }
        set {
            this.adc_value_phase_limit_maxField = value;
        }
    }

    public ECommonUnit adc_value_phase_unit {
        get {
            return this.adc_value_phase_unitField;
        }
        set {
            this.adc_value_phase_unitField = value;
        }
    }

    public EAquariusStatus adc_value_phase_status {
        get {
            return this.adc_value_phase_statusField;
        }
        set {
            this.adc_value_phase_statusField = value;
        }
    }

    /// <summary>
    /// This is the last member of the record, the fifteenth included flag. No list or loop in this
    /// class enumerates the groups. A new measurement group therefore needs only its six fields and
    /// six properties in the same pattern, and nothing else in this class has to change.
    /// </summary>
    public bool adc_value_phase_included_in_overall_status {
        get {
            return this.adc_value_phase_included_in_overall_statusField;
        }
        set {
            this.adc_value_phase_included_in_overall_statusField = value;
        }
    }
}
}
