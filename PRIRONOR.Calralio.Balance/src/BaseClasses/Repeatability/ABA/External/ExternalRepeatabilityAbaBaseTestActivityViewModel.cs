using System.Windows;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External
{
  /// <summary>
  /// View Model for <see cref="ExternalRepeatabilityAbaBaseTestActivity"/>
  /// </summary>
  public abstract class ExternalRepeatabilityAbaBaseTestActivityViewModel : RepeatabilityAbaBaseTestActivityViewModel
  {
    /// <summary>
    /// Gets a value indicating whether the start timer configuration is visible.
    /// </summary>
    /// <value>
    /// <c>true</c> if the start timer configuration should be visible; otherwise, <c>false</c>.
    /// </value>
    public virtual bool StartTimerConfigVisible => true;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalRepeatabilityAbaBaseTestActivityViewModel"/> class.
    /// </summary>
    /// <param name="activity">The activity this viewmodel belongs to.</param>
    /// <param name="eventNotifier">The event notifier.</param>
    /// <param name="mediaManager">The media manager.</param>
    public ExternalRepeatabilityAbaBaseTestActivityViewModel(ExternalRepeatabilityAbaBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
    {
    }
  }
}
