namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityInput
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.ConductivityInput;
    
    /// <summary>
    /// A viewmodel for the <see cref="ConductivityInputActivity"/> class.
    /// </summary>
    public class ConductivityInputActivityViewModel : ConductivityInputBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityInputActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="ConductivityInputActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public ConductivityInputActivityViewModel(ConductivityInputActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
