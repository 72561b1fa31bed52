using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
    /// <summary>
    /// HomeActivityViewModel.
    /// Implements the <see cref="HomeBaseActivityViewModel" />
    /// </summary>
    /// <seealso cref="HomeBaseActivityViewModel" />
    public class HomeActivityViewModel : HomeBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HomeActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        /// <param name="mediaManager">The media manager.</param>
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager) : base(activity, core, mediaManager)
        {
        }
    }
}
