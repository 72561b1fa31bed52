namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityTempInput
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.ConductivityTempInput;

    /// <summary>
    /// A viewmodel for the <see cref="ConductivityTempInputActivity"/> class.
    /// </summary>
    public class ConductivityTempInputActivityViewModel : ConductivityTempInputBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityTempInputActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="ConductivityTempInputActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public ConductivityTempInputActivityViewModel(ConductivityTempInputActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
