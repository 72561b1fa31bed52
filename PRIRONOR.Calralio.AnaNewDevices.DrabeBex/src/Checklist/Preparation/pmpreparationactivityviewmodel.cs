using System;
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation
{
    /// <summary>
    /// Provides the logic the preparation process.
    /// </summary>
    public class PmPreparationActivityViewModel : PreparationActivityViewModel
    {

        /// <summary>
        /// Initializes a new instance of the PmPreparationActivityViewModel class.
        /// </summary>
        /// <param name="activity">Needed to access checklist items.</param>
        /// <exception cref="ArgumentNullException"><paramref name="activity"/> is <c>null</c></exception>
        public PmPreparationActivityViewModel(PmPreparationActivity activity)
            : base(activity)
        {
        }
    }
}
