/*
 * Extends the maintenance dashboard view model with mass-comparator documents. It answers
 * availability through the media manager and opens the SOP through a bound command.
 */
using System.Windows;
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow.MC
{
  public class McMaintenanceActivityViewModel : MaintenanceBaseActivityViewModel
  {
    public McMaintenanceActivityViewModel( McMaintenanceActivity activity, IMediaManager mediaManager )
      : base( activity, mediaManager )
    {
      OpenMcTestProceduresSopCommand = new DelegateCommand( OpenMcTestProceduresSop );
    }

    public DelegateCommand OpenMcTestProceduresSopCommand { get; }

    public override bool HasOpenServiceManual
    {
      get
      {
        // Reading this property has a side effect: when the mass-comparator manual exists, it
        // becomes ServiceManual; otherwise the base decides both availability and which manual is
        // used.
        if ( !MediaManager.IsDocumentAvailable( "MassComparatorServiceManual" ) )
        {
          return base.HasOpenServiceManual;
        }

        ServiceManual = "MassComparatorServiceManual";
        return true;
      }
    }

    /// <summary>
    /// Availability is checked on every read, against the same document name that the command
    /// opens.
    /// </summary>
    public bool HasOpenMcTestProceduresSop => MediaManager.IsDocumentAvailable( "MassComparatorSopManufacturerToleranceNumber" );

    private void OpenMcTestProceduresSop()
    {
      MediaManager.OpenDocument( "MassComparatorSopManufacturerToleranceNumber" );
    }
  }
}
