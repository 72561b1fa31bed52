/*
 * A repeatability measurement that notifies all of its properties whenever its empty-pan or
 * test-weight reading is set or cleared, so derived values and bindings refresh together.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    public class ExternalRepeatabilityBaseTestMeasurement : RepeatabilityBaseMeasurement
    {
        public ExternalRepeatabilityBaseTestMeasurement(MeasurementType type, string sampleId):base(type, sampleId)
        {

        }

        /// <summary>
        /// Passing null clears the reading; the undo logic in the test result relies on this.
        /// </summary>
        public override void SetEmptyPanWeighing(IWeightSample emptyPanWeighing)
        {
            base.SetEmptyPanWeighing(emptyPanWeighing);
            RaiseAllPropertiesChanged();

        }
        public override void SetTestWeightWeighing(IWeightSample testWeightWeighing)
        {
            base.SetTestWeightWeighing(testWeightWeighing);
            RaiseAllPropertiesChanged();
        }
    }
}
