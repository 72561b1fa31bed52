/*
 * Settings for the window ABA repeatability test. Auto-start is off by default, and the test
 * weight must lie between 15 % of the reference weight and Capacity1.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window
{
    public class WindowExternalRepeatabilityAbaTestSettings : RepeatabilityAbaTestSettings
    {
        protected override EAutoStart AutoStartSelectionDefaultValue => EAutoStart.Inactive;

        /// <summary>
        /// Weight value of the test.
        /// </summary>
        public override Weight TestWeight
        {
            set
            {
                // Example: a 1000 g reference weight gives a 150 g minimum. Values above Capacity1
                // are also rejected, and in both cases an ArgumentException is thrown before
                // anything is stored.
                if (value < new Weight(Specification.ReferenceWeight.Gram * 0.15m) ||
                    value > Specification.Capacity1)
                {
                    throw new ArgumentException(Properties.Text.ValueMustBeBetween15PercentAndMaxCapacity);
                }

                base.TestWeight = value;
            }
            get => base.TestWeight;
        }
    }
}
