/*
 * Represents one repeatability weighing that is filled in two steps, an empty-pan reading and then
 * a test-weight reading, each followed by a full property-change notification so that bindings
 * refresh.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilityBaseTestMeasurement : RepeatabilityBaseMeasurement
    {
        /// <summary>
        /// Label example: pretest 3 becomes "P3" and test 3 becomes "3".
        /// </summary>
        internal InternalRepeatabilityBaseTestMeasurement(MeasurementType measurementType, int number) : base(measurementType, measurementType == MeasurementType.Pretest ? "P" + number : number.ToString())
        {
        }

        internal void SetWithTestWeightSample(IWeightSample testWeight)
        {
            SetTestWeightWeighing(testWeight);
            RaiseAllPropertiesChanged();
        }

        internal void SetWithOutTestWeightSample(IWeightSample testWeight)
        {
            SetEmptyPanWeighing(testWeight);
            RaiseAllPropertiesChanged();
        }
    }
}
