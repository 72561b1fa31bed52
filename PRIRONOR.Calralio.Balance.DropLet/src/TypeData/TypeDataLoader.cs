/*
 * Type data loader for the DropLet balance. As its end step it sends one status command with a
 * fixed argument through SicsClient, honouring the cancellation token.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Sics;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DropLet.TypeData
{
  public class TypeDataLoader : TypeDataBaseLoader
  {
    public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore)
      : base(sicsClient, typeDataStore)
    {
    }

    protected override async Task LoadEndSteps(CancellationToken cancellationToken)
    {
      try
      {
        await new StatusCommand(SicsClient, "XP0400").ExecuteAsync(cancellationToken, true, false);
      }
      catch (System.Exception)
      { }
    }
  }
}
