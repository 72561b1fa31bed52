namespace PRIRONOR.Calralio.Localization
{
    /// <summary>
    /// Implemented by objects which have to react on a language change.
    /// </summary>
    public interface ILocalized
    {
        /// <summary>
        /// Called after the UI language changes so the object can reload its localized text.
        /// </summary>
        void NotifyLanguageChange();
    }
}
