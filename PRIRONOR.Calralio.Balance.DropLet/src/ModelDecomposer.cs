/*
 * Reports every system model as not approved, whatever string arrives.
 */
namespace PRIRONOR.Calralio.Balance.DropLet
{
  public class ModelDecomposer : IBalanceModelDecomposer
  {
    public bool IsApprovedModel(string systemModel) => false;
  }
}
