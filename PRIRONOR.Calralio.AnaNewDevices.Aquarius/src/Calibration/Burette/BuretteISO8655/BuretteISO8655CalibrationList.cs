/*
 * Defines the fixed three-step checklist for ISO 8655 burette calibration. Items "1" to "3",
 * labelled A) to C), cover the 10, 50 and 100 percent tests, and each item gets its own
 * CreateOptions result. The three type properties return the same test values as the items, so
 * callers can refer to a step directly.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655
{
    public class BuretteISO8655CalibrationList : ChecklistBaseCalibrationList, IBuretteISO8655CalibrationList
    {
        #region Constructors

        public BuretteISO8655CalibrationList()
        {
            // The array order is the step order, and each number and label is paired with the test
            // beside it.
            TestList = new[]
            {
                new BaseClasses.ChecklistTest.ChecklistTestItem(
                    "1",
                    AquariusTest.CalibrateISOBurette10Percent,
                    "A)",
                    CreateOptions()),

                new BaseClasses.ChecklistTest.ChecklistTestItem(
                    "2",
                    AquariusTest.CalibrateISOBurette50Percent,
                    "B)",
                    CreateOptions()),

                new BaseClasses.ChecklistTest.ChecklistTestItem(
                    "3",
                    AquariusTest.CalibrateISOBurette100Percent,
                    "C)",
                    CreateOptions()),
            };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The title is empty, so no heading text comes from this list.
        /// </summary>
        public String Title => String.Empty;

        public AquariusTest TenPercentTestType => AquariusTest.CalibrateISOBurette10Percent;
        public AquariusTest FiftyPercentTestType => AquariusTest.CalibrateISOBurette50Percent;
        public AquariusTest OneHundredPercentTestType => AquariusTest.CalibrateISOBurette100Percent;

        #endregion
    }
}
