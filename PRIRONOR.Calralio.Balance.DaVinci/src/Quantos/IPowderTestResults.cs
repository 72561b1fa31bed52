/*
 * One result row of a powder test: parameter, value, tolerance limit, pass text and error flag.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public interface IPowderTestResults
    {
        string ParameterText { get; }

        string ValueString { get; }

        string ToleranceLimitString { get; }

        string PassedNotPassedString { get; }

        bool HasError { get; }
    }
}
