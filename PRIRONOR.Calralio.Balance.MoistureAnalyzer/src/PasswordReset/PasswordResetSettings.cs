
/*
 * Holds the shared password-reset flags: whether the administrator password is selected for reset,
 * and whether it has been reset.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    public class PasswordResetSettings : ObservableObject, IPasswordResetSettings
    {
        #region Fields

        private bool _isAdminSelected;

        #endregion Fields

        #region Properties

        public bool IsAdminSelected
        {
            get => _isAdminSelected;
            set
            {
                _isAdminSelected = value;

                RaisePropertyChanged(nameof(IsAdminSelected));
            }
        }

        /// <summary>
        /// Backs ResetAdminStatus even though its name differs.
        /// </summary>
        private bool _isAdminReset;

        /// <summary>
        /// Like IsAdminSelected, its setter raises change notification even when the value is
        /// unchanged.
        /// </summary>
        public bool ResetAdminStatus
        {
            get => _isAdminReset;
            set
            {
                _isAdminReset = value;

                RaisePropertyChanged(nameof(ResetAdminStatus));
            }
        }
        #endregion Properties
    }
}
