using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    /// <summary>
    /// A SensitivityTestMeasurement is a group of readings that need to be taken onthe balance, to check if the deviation of the balance is the same over different points of the scale
    /// </summary>
    public class SensitivityTestBaseMeasurement : ObservableObject
    {
        /// <summary>
        /// The reference weight that is used to scale the balance
        /// </summary>
        public Weight ReferenceWeight;

        /// <summary>
        /// The weighing of the empty balance before placing the reference weight on it. This is used to determine the delta between an empty balance, and a balance with weight placed on it
        /// </summary>
        public IWeightSample EmptyPanWeighing { get; protected set; }

        /// <summary>
        /// The weighing of the balance with the test weight placed on it
        /// </summary>
        public IWeightSample TestWeightWeighing { get; protected set; }

        /// <summary>
        /// The difference of the <see cref="TestWeightWeighing"/> minus the <see cref="EmptyPanWeighing"/> result in the difference of what is registered by placing the weight on it.
        /// </summary>
        public virtual Weight Difference => TestWeightWeighing != null && EmptyPanWeighing != null //if either of both weights is null, it means that on of the steps is missing so the measurement is not complete, and thus no difference can be calculated
                                                            ? TestWeightWeighing.Reading - EmptyPanWeighing.Reading // if both of them exist the difference between them (Balance Reading with weight - Balance Reading without weight) equals the supposed weight placed on top of the scale

                                                            : null; // not possible to calculate the difference, due to missing weighings
        
        /// <summary>
        /// The deviation is the deviation between what is the reference weight and the weight that is measured 
        /// <para>For example : Reference weight is 500mg the difference between the balance reading with the weight placed on it and the balance reading without the weight placed on it is 501mg this means that the balance has a deviation of 1mg</para>
        /// </summary>
        public virtual Weight Deviation => TestWeightWeighing != null && EmptyPanWeighing != null
                                                            ? Difference - ReferenceWeight
                                                             : null;

        /// <summary>
        /// The timestamp of when the measurement started, which can be empty 
        /// </summary>
        public DateTime? Timestamp { get; protected set; }

        /// <summary>
        /// Indicated if the measurement is finished
        /// </summary>
        public bool IsFinished => EmptyPanWeighing != null && TestWeightWeighing != null;

        /// <summary>
        /// Initializes a sensitivity measurement
        /// </summary>
        /// <param name="refWeight"></param>
        internal SensitivityTestBaseMeasurement(Weight refWeight)
        {
            // The reference is kept as given; Deviation subtracts it from Difference, so a null
            // reference with both weighings present is not guarded here.
            ReferenceWeight = refWeight;
        }


        /// <summary>
        /// Adding a weighing of an empty balance before the reference weight is placed on it
        /// </summary>
        /// <param name="emptyPanWeighing"></param>
        internal void SetEmptyPanWeighing(IWeightSample emptyPanWeighing)
        {
            // Null is accepted and clears the reading, which is how undo and reset roll a step
            // back and make IsFinished false again.
            EmptyPanWeighing = emptyPanWeighing;
            RaisePropertyChanged(nameof(EmptyPanWeighing));
        }

        /// <summary>
        /// Set the weighing of a balance with the test weight placed on top of it
        /// </summary>
        /// <param name="testWeightWeighing"></param>
        internal void SetTestWeightWeighing(IWeightSample testWeightWeighing)
        {
            // Setting null clears the step; Difference, Deviation and IsFinished all turn back to
            // their incomplete state.
            TestWeightWeighing = testWeightWeighing;

            // The timestamp marks completion of the test-weight step, so it follows that weighing:
            // set to now when a reading arrives, cleared with it.
            Timestamp = testWeightWeighing == null ? (DateTime?)null : DateTime.Now;
            // Difference, Deviation and IsFinished are computed and raise no event of their own;
            // listeners must re-read them on these notifications.
            RaisePropertyChanged(nameof(TestWeightWeighing));
            RaisePropertyChanged(nameof(Timestamp));
        }
    }
}
