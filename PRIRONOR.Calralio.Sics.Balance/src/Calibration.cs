/*
 * Mutable calibration record whose certificate id and description are capped at 32 characters. By
 * default the calibration date is the creation time, and the due date is the last day of the same
 * month one year later.
 */
using System;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class Calibration : ICalibration
    {
        public ulong Id { get; set; }

        public CalibrationType Type { get; set; }

        public string CertificateId
        {
            get
            {
                return _certificateId;
            }
            set
            {
                // Exactly 32 characters is accepted and 33 throws, leaving the previous value
                // unchanged.
                if (value.Length > 32)
                {
                    throw new ArgumentOutOfRangeException(nameof(CertificateId));
                }

                _certificateId = value;
            }
        }
        private string _certificateId = "";

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value.Length > 32)
                {
                    throw new ArgumentOutOfRangeException(nameof(Description));
                }

                _description = value;
            }
        }
        private string _description = "";

        public DateTime CalibrationDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Takes today's month one year ahead and returns its last day at midnight, e.g. a day in
        /// February of a year before a leap year gives the 29th.
        /// </summary>
        private static DateTime GenerateNextCalibrationDueDate()
        {
            var now = DateTime.Today.AddYears(1);
            var days = DateTime.DaysInMonth(now.Year, now.Month);

            return new DateTime(now.Year, now.Month, days);
        }

        /// <summary>
        /// Initializers run once per instance at construction, so both default dates reflect when
        /// the object was created, not when it is saved.
        /// </summary>
        public DateTime NextCalibrationDueDate { get; set; } = GenerateNextCalibrationDueDate();

        public CalibrationValidity Validity { get; set; }

        /// <summary>
        /// Each calibration owns its own WeighingSetting instance. It cannot be replaced, only
        /// changed through its members.
        /// </summary>
        public WeighingSetting WeighingSetting { get; } = new WeighingSetting();

        public bool IsAllowedToDelete { get; set; }
    }
}
