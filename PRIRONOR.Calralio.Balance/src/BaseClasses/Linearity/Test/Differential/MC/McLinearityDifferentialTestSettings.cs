using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// Class for the settings of an Linearity Differential test (Diff-Adjustment).
    /// All parameters can be adjusted.
    /// </summary>
    internal class McLinearityDifferentialTestSettings : LinearityBaseTestSettings
    {
        /// <summary>
        /// <see cref="IMcLinearityDifferentialSpecification"/>.
        /// </summary>
        private IMcLinearityDifferentialSpecification McLinearityDiffSpecification
        {
            get { return (IMcLinearityDifferentialSpecification)Specification; }
        }
        #region Fields

        private int _stabilizationTime;
   

        #endregion Fields

        #region Properties

        /// <summary>
        /// Waiting time, until stability must be reached to execute the next
        /// action.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public int StabilizationTime
        {
            get { return _stabilizationTime; }
            set
            {
                // Values outside 1 to 60 seconds throw, including values from ResetToDefaults; no
                // value is clamped.
                if (value < 1 || value > 60)
                {
                    throw new ArgumentException(Text.ValueMusBeWithin1to60sec);
                }

                // The change notification is raised only when the value actually changes.
                if (value != _stabilizationTime)
                {
                    _stabilizationTime = value;
                    RaisePropertyChanged("StabilizationTime");
                }
            }
        }

        #endregion Properties
       
        #region Public Methods


        /// <summary>
        /// Resets the settings (stability, tolerance, waiting and holding time)
        /// to defaults.
        /// </summary>
        public override void ResetToDefaults()
        {
            // The stabilization time is reset before the base settings are reset.
            StabilizationTime = McLinearityDiffSpecification.StabilizationTime;
     
            base.ResetToDefaults();
        }

        /// <summary>
        /// Gets a value indicating whether the settings on the activity has been
        /// changed from the defaults of the test specification.
        /// </summary>
        public override bool HasModifications
        {
            get
            {
                // With no specification, the comparison against null is always true, so the
                // settings report modifications.
                if (StabilizationTime != McLinearityDiffSpecification?.StabilizationTime)
                {
                    return true;
                }

                return base.HasModifications;
            }
        }

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public override Weight Tolerance
        {
            get { return base.Tolerance; }
            set
            {
                // An unchanged value skips validation, so the current tolerance is never rejected
                // again.
                if (value != base.Tolerance)
                {
                    if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }
                    base.Tolerance = value;
                }
            }
        }
        #endregion Public Methods
    }
}
