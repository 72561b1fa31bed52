/*
 * Keeps the current McSensitivityTestMeasurement for a sensitivity test result and relays the
 * weighing notifications it raises. New measurements replace the current one and become the
 * pending measurement. Undo and reset work through the measurement's Set methods, passing null to
 * clear weighings.
 */
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    public class McSensitivityTestResult : SensitivityTestBaseResult
    {
        /// <summary>
        /// Starts with a placeholder measurement at a zero reference weight, so
        /// TestWeightMeasurement is non-null before the first SetNewMeasurement. The field is
        /// assigned directly, so no handler is attached to this instance.
        /// </summary>
        private SensitivityTestBaseMeasurement _testWeightMeasurement = new McSensitivityTestMeasurement(new PRIRONOR.Calralio.Balance.Weighing.Weight(0m, 0));

        /// <summary>
        /// Returns null when there is no measurement or no third weighing yet; otherwise it returns
        /// that sample's reading.
        /// </summary>
        public PRIRONOR.Calralio.Balance.Weighing.Weight WithoutTestWeightWeighing { get { return ((McSensitivityTestMeasurement) TestWeightMeasurement)?.WithoutTestWeightWeighing?.Reading; } }

        public override SensitivityTestBaseMeasurement TestWeightMeasurement
        {
            get { return _testWeightMeasurement; }
            set
            {
                _testWeightMeasurement = value;
                // Each assigned measurement gets the change handler, and all result properties are
                // refreshed.
                _testWeightMeasurement.PropertyChanged += SensitivityMeasurement_PropertyChanged;
                RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Relays only the three weighing names; timestamp and temperature changes are not passed
        /// on.
        /// </summary>
        protected override void SensitivityMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "EmptyPanWeighing":
                    RaisePropertyChanged("EmptyPanWeighing");
                    break;
                case "WithoutTestWeightWeighing":
                    RaisePropertyChanged("WithoutTestWeightWeighing");
                    break;
                case "TestWeightWeighing":
                    RaisePropertyChanged("TestWeightWeighing");
                    break;
            }
        }

        internal void SetNewMeasurement(PRIRONOR.Calralio.Balance.Weighing.Weight refWeight)
        {
            // Rebuilds the reference weight from its gram value alone; the overload below also
            // passes the readability decimals to the measurement.
            PendingMeasurement = new McSensitivityTestMeasurement(new PRIRONOR.Calralio.Balance.Weighing.Weight(refWeight.Gram));
            TestWeightMeasurement = PendingMeasurement;
        }

        internal override void SetNewMeasurement(Weighing.Weight refWeight, int decimals)
        {
            PendingMeasurement = new McSensitivityTestMeasurement(new Weighing.Weight(refWeight.Gram), decimals);
            TestWeightMeasurement = PendingMeasurement;
        }

        /// <summary>
        /// Removes only the most recent weighing, in the reverse of the order they are taken:
        /// without-test-weight first, then test weight, then empty pan. With all three present,
        /// three undos clear them all; a fourth only refreshes the properties.
        /// </summary>
        public override void UndoAddWeightSample()
        {
            if (TestWeightMeasurement == null)
            {
                return;
            }

            if (((McSensitivityTestMeasurement) TestWeightMeasurement).WithoutTestWeightWeighing != null)
            {
                ((McSensitivityTestMeasurement) TestWeightMeasurement).SetWithoutTestWeightWeighing(null, null);
            }
            else if (TestWeightMeasurement.TestWeightWeighing != null)
            {
                ((McSensitivityTestMeasurement) TestWeightMeasurement).SetTestWeightWeighing(null, null);
            }
            else if (TestWeightMeasurement.EmptyPanWeighing != null)
            {
                ((McSensitivityTestMeasurement) TestWeightMeasurement).SetEmptyPanWeighing(null, null);
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Clears all three weighings, along with their timestamps and temperatures, before the
        /// base reset runs.
        /// </summary>
        public override void Reset(PRIRONOR.Calralio.Balance.Weighing.Weight toleranceWeight)
        {
            ((McSensitivityTestMeasurement) TestWeightMeasurement).SetEmptyPanWeighing(null, null);
            ((McSensitivityTestMeasurement) TestWeightMeasurement).SetTestWeightWeighing(null, null);
            ((McSensitivityTestMeasurement) TestWeightMeasurement).SetWithoutTestWeightWeighing(null, null);
            base.Reset(toleranceWeight);
        }
    }
}
