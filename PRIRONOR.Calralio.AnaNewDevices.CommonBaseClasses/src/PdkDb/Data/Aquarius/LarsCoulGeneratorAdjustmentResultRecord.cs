using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This XML structure describes the pre-operationally adjustment of the internal coul-generator.
    /// The purpose of the adjustment process is to prepare the coulometric generator for actual measurements.
    /// Note: After each step of the adjustment the generator current is set to an initial value defined in titrate_cell configuration (titrator/init_generator_current)
    /// </summary>
    public class LarsCoulGeneratorAdjustmentResultRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// The adjustment steps in adjustment_results are judged against limits; overall_status
		/// summarises them, and the two temperatures come each with their own unit field.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public System.DateTime finished_date_time { get; set; }
        public LarsCoulBoard coul_board { get; set; }
        public LarsDvm dvm { get; set; }
        public LarsTitrator titrator { get; set; }
        public LarsServiceTool service_tool { get; set; }
        public decfloat temperature1 { get; set; }
        public ECommonUnit temperature1_unit { get; set; }
        public decfloat temperature2 { get; set; }
        public ECommonUnit temperature2_unit { get; set; }
        public LarsCoulGeneratorAdjustmentLimitsRecord limits { get; set; }
        /// <summary>
        /// One entry per current step of the adjustment; after each step the generator current
        /// returns to the configured initial value, so steps are independent of one another.
        /// </summary>
        public LarsCoulGeneratorAdjustmentResults[] adjustment_results { get; set; }
    }
}

#pragma warning restore 1591
