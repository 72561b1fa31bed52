/*
 * Password-reset settings: whether the admin is selected and whether to reset the admin status.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    public interface IPasswordResetSettings
    {
        bool IsAdminSelected { get; set; }
        bool ResetAdminStatus { get; set; }
    }
}
