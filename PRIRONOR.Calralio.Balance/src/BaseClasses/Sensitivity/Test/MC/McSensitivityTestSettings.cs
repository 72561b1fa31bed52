/*
 * Holds the user-editable options for a mass-comparator sensitivity test: a stabilization time and
 * an auto-start choice. Both raise change notifications only when the value actually changes.
 * Defaults come from the specification and Active, and HasModifications compares against those
 * same defaults. TestWeightD picks the readability decimals of the relevant range.
 */
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Properties;
using System;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    public class McSensitivityTestSettings : SensitivityTestBaseSettings
    {
        private int _stabilizationTime;
        private AutoStart _autoStart;

        #region --- Construction -------------------------------------

        /// <summary>
        /// Casts the base Specification to the concrete mass-comparator specification to reach its
        /// default stabilization time.
        /// </summary>
        private IMcSensitivityTestSpecification McSensitivitySpecification
        {
            get { return (McSensitivityTestSpecification) Specification; }
        }

        #endregion

        #region --- Bound properties ---------------------------------

        public int StabilizationTime
        {
            get { return _stabilizationTime; }
            set
            {
                // Accepts 1 to 60 inclusive; anything else throws ArgumentException with a
                // localized message and leaves the stored value unchanged.
                if (!(value >= 1 && value <= 60))
                {
                    throw new ArgumentException(Text.ValueMusBeWithin1to60sec);
                }
                if (_stabilizationTime != value)
                {
                    _stabilizationTime = value;
                    RaisePropertyChanged("StabilizationTime");
                }
            }
        }

        public AutoStart AutoStartSelection
        {
            get { return _autoStart; }
            set
            {
                if (_autoStart != value)
                {
                    _autoStart = value;
                    RaisePropertyChanged("AutoStartSelection");
                }
            }
        }
        #endregion

        #region --- Derived properties -------------------------------

        public override bool HasModifications
        {
            get
            {
                // Counts as modified when auto-start is not Active or the stabilization time
                // differs from the specification default; otherwise the base class decides.
                if (AutoStartSelection != AutoStart.Active || StabilizationTime != McSensitivitySpecification.StabilizationTime)
                {
                    return true;
                }
                return base.HasModifications;
            }
        }

        public int TestWeightD
        {
            // Uses the D2 decimals when a second capacity exists, and the D1 decimals otherwise.
            get { return Specification.Capacity2 == null ? Specification.D1.Decimals : Specification.D2.Decimals; }
        }

        public override void ResetToDefaults()
        {
            // Goes through the validating setter, so a specification default outside 1 to 60
            // throws here before base defaults are applied.
            StabilizationTime = McSensitivitySpecification.StabilizationTime;
            AutoStartSelection = AutoStart.Active;
            base.ResetToDefaults();
        }

        #endregion

        #region --- Support Methods -------------------------------
        #endregion

    }
}
