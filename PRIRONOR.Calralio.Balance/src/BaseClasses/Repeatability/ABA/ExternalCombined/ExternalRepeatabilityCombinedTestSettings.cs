/*
 * Settings for the combined test, whose defaults fix the method to Combined. HasModifications is
 * true as soon as any value differs from the specification or from the fixed defaults: no
 * pretests, five tests, the Combined method and active auto start. With a null specification, any
 * non-null test weight, tolerance or unit counts as a modification.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Specification;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestSettings : RepeatabilityAbaTestSettings
    {
        public override void ResetToDefaults()
        {
            base.ResetToDefaults();
            MethodSelection = EMethod.Combined;
        }

        public override bool HasModifications
        {
            get
            {
                if (TestWeight?.Gram != Specification?.ReferenceWeight.Gram) return true;
                if (Tolerance != Specification?.ToleranceWeight) return true;
                // A non-null specification that does not implement IRepeatabilityAbaSpecification
                // makes this cast throw.
                if (ToleranceAba != ((IRepeatabilityAbaSpecification)Specification)?.ToleranceWeightAba) return true;
                if (StabilizationTime != ((IRepeatabilityAbaSpecification)Specification)?.StabilizationTime) return true;
                if (NumberOfPretestsRequested != 0) return true;
                if (NumberOfTestsRequested != 5) return true;
                if (MethodSelection != EMethod.Combined) return true;
                if (AutoStartSelection != EAutoStart.Active) return true;
                if (MeasurementUnit != Specification?.Unit) return true;
                return false;
            }
        }
    }
}
