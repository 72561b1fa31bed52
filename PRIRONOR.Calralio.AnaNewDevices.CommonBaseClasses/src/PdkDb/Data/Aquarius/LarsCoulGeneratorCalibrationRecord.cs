/*
 * Models one coulometric generator calibration run as an Aquarius result. It holds the method and
 * test ids, overall status, and begin and finish times. It also holds the coul board, DVM,
 * titrator and service tool used, and two temperatures with units checked against
 * temperature_limit.
 */
using System;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsCoulGeneratorCalibrationRecord: GenericRecord, IAquariusResult
    {
		public string method_id { get; set; }
        public string test_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public System.DateTime begin_date_time { get; set; }
        public System.DateTime finished_date_time { get; set; }
        public LarsCoulBoard coul_board { get; set; }
        public LarsDvm dvm { get; set; }
        public LarsTitrator titrator { get; set; }
        public LarsServiceTool service_tool { get; set; }
        public decfloat temperature1 { get; set; }
        public ECommonUnit temperature1_unit { get; set; }
        public decfloat temperature2 { get; set; }
        public ECommonUnit temperature2_unit { get; set; }
        public LarsCoulGeneratorTemperatureLimitsRecord temperature_limit { get; set; }
        /// <summary>
        /// Each entry is one LarsCoulGeneratorCalibrationParameters step carrying its own
        /// measured_values test points.
        /// </summary>
        public LarsCoulGeneratorCalibrationParameters[] sequence_main_result { get; set; }
    }
}

#pragma warning restore 1591
