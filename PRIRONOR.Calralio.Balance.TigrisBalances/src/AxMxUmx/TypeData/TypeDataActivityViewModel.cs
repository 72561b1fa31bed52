/*
 * View model for the type-data activity that adds nothing to its XP base. It accepts any
 * XP.TypeDataActivity, so the connection-checking subclass can be supplied, and passes it with the
 * media manager straight through.
 */
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using System.Windows.Baml2006;
using System.Windows;

using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.TypeData
{
  public class TypeDataActivityViewModel : Calralio.Balance.TigrisBalances.XP.TypeDataActivityViewModel
  {
    #region Constructor (Public)

    public TypeDataActivityViewModel( XP.TypeDataActivity activity,
                                      IMediaManager mediaManager )
      : base( activity,
              mediaManager )
    {
    }
    #endregion
  }
}
