using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Events;
using PRIRONOR.Calralio.Balance.Events.Checklist;
using PRIRONOR.Calralio.Balance.Events.MediaManager;
using PRIRONOR.Calralio.Workflow.Events;
using System.Windows.Baml2006;
using System.Windows;
using PRIRONOR.Calralio.Screen;
using PRIRONOR.Calralio.ExceptionHandling;

using PRIRONOR.Calralio.Balance.BaseClasses.Maintenance.WeightSet;
using PRIRONOR.Calralio.Balance.BaseClasses.Spirit;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Core.Events;
using PRIRONOR.Calralio.Balance.BaseClasses.Hardware;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.TypeData
{
  /// <summary>
  /// Adds nothing to the base view model. The activity parameter is typed as the base type, so any
  /// base type data activity can be injected.
  /// </summary>
  public class TypeDataActivityViewModel : Balance.TigrisBalances.XP.TypeDataActivityViewModel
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
