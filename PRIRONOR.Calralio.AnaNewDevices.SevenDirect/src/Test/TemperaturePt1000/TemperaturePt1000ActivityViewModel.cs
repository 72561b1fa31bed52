namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.TemperaturePt1000
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.TemperaturePt1000;

    /// <summary>
    /// A viewmodel for the <see cref="TemperaturePt1000Activity"/> class.
    /// </summary>
    public class TemperaturePt1000ActivityViewModel : TemperaturePt1000BaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="TemperaturePt1000ActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="TemperaturePt1000Activity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public TemperaturePt1000ActivityViewModel(TemperaturePt1000Activity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
