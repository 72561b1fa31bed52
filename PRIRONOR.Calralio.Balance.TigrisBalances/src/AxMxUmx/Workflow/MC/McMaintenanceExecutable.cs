/*
 * Drives the mass-comparator maintenance workflow on top of the shared maintenance base, adding a
 * mandatory final-steps chapter and approval-dependent chapter handling. The constructor builds
 * the final-steps chapter and the dashboard. InitializeAsync must then run to fix up the upcoming
 * chapter list and to record whether the balance model is approved. That flag decides whether
 * completing the as-left test uses the base logic or this class's own chapter bookkeeping.
 * UpdateIsNext then marks which items the user should run next, with a rule per chapter type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow.MC
{
  public class McMaintenanceExecutable : MaintenanceBaseExecutable
  {
    #region Execution Parameters

    public override string Name => Text.MaintenanceMcWorkflowTitle;

    #endregion

    #region Fields (Private)

    private readonly IBalance _balance;

    private readonly Chapter _finalStepsChapter;
    /// <summary>
    /// Set by InitializeAsync and false until then, so as-left completions before initialization
    /// follow the base path.
    /// </summary>
    private bool _isBalanceApproved;

    #endregion

    #region ControlProperties (Public)
    #endregion

    #region DomainProperties (Public)

    #endregion

    #region EventHandlers (Private)
    private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
    #endregion

    #region Constructor (Public)
    public McMaintenanceExecutable( IRecordService recordService,
                                     IActivityFactory activityFactory,                                    
                                     ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
                                     IMcAsFoundTestWorkflow asFoundTestWorkflow,
                                     IMcAsLeftTestWorkflow asLeftTestWorkflow,                                    
                                     IServiceDataWorkflow serviceDataWorkflow,
                                     IBalance balance,
                                     ICore core,
                                     IDsmService dsmService)
      : base(recordService,
             activityFactory,
             cleaningAndInspectionWorkflow,
             asFoundTestWorkflow,
             asLeftTestWorkflow,
             serviceDataWorkflow,
             false)
    {
      if( balance == null )
        throw new ArgumentNullException( nameof( balance ) );

      _balance = balance;

      //Workflow Chapter Data
      _finalStepsChapter = new Chapter
      {
        Name = _activityFactory.GetActivityDisplayName( typeof( FinalStepsActivity ) )
      };

      _finalStepsItem = new ActivityWorkflowItem(
        _activityFactory,
        typeof( FinalStepsActivity ),
        _finalStepsChapter )
      {
        IsMandatory = true
      };

      // Completion of the final-steps item is routed to _finalStepsActivity_Completed.
      _finalStepsItem.Completed += _finalStepsActivity_Completed;

      _finalStepsChapter.AddItem( _finalStepsItem );

      DashBoard = new McMaintenanceActivity(this, core, dsmService);
    }
    #endregion
    #region DataBase Interface
    #endregion

    #region MethodsPublicVoid

    public override async Task InitializeAsync()
    {
      await base.InitializeAsync();

      // Last() requires a non-empty list. A trailing empty entry is replaced by the final-steps
      // display name, so that chapter appears as the last upcoming step.
      if ( string.IsNullOrEmpty( UpcomingChapters.Last() ) )
      {
        UpcomingChapters.Remove( "" );
        UpcomingChapters.Add( _activityFactory.GetActivityDisplayName( typeof( FinalStepsActivity ) ) );
      }

      // Approved models drop the service-data chapter from the upcoming list and later take the
      // approved branch of _asLeftTestWorkflow_Completed.
      _isBalanceApproved = await _balance.IsApprovedModel( CancellationTokenSource.Token );
      if ( _isBalanceApproved )
      {
        UpcomingChapters.Remove( _serviceDataWorkflow.Name );
      }
    }

    protected override void _asLeftTestWorkflow_Completed( object sender, EventArgs e )
    {
      // Only apply this for already approved models
      if ( !_isBalanceApproved )
      {
        base._asLeftTestWorkflow_Completed( sender, e );
      }
      else
      {

      // For approved models, completing the as-left test closes the cleaning-and-inspection
      // chapters and stops tracking that sub-workflow.
      CloseChaptersForWorkflow( _cleaningAndInspectionWorkflow );
      _activeSubWorkflows.Remove( _cleaningAndInspectionWorkflow );

      // The final-steps chapter is shown only while the as-left test can finish. If it cannot and
      // the chapter is already shown, the chapter is withdrawn and its name is put back at the
      // front of the upcoming list, keeping both lists in step.
      if( _asLeftTestWorkflow.CanFinish )
      {
        if( !Chapters.Contains( _finalStepsChapter ) )
        {
          Chapters.Add( _finalStepsChapter );
          // The name is removed only when it is first in the list; indexing [0] needs at least one
          // upcoming chapter.
          if( UpcomingChapters[0] == _finalStepsChapter.Name )
          {
            UpcomingChapters.RemoveAt( 0 );
          }
        }
      }
      else if( !_asLeftTestWorkflow.CanFinish && Chapters.Contains( _finalStepsChapter ) )
      {
        Chapters.Remove( _finalStepsChapter );
        UpcomingChapters.Insert( 0, _finalStepsChapter.Name );
      }

      UpdateIsNext();
    }
    }

    /// <summary>
    /// Recomputes IsNext for each chapter, with the rule chosen by chapter name; a chapter matching
    /// none of the named cases uses the fallback at the end.
    /// </summary>
    protected override void UpdateIsNext()
    {
      var isNextAssigned = false;
      foreach( var chapter in Chapters )
      {
        if( chapter.Name == Text.AsLeftTestMCWorkflowTitle )
        {
          // Any Failed mandatory item other than a certificate blocks the whole chapter. Otherwise
          // every startable mandatory item still NotStarted, Skipped, NotSuccessful or Aborted is
          // marked, so several items can be next at once. Example: two startable items, NotStarted
          // and Aborted, with no failure both become next.
          var hasFailruesOrIrregularities = chapter.MandatoryItems.Any( x => x.GetType() != typeof( CertificateWorkflowItem ) && x.Result == ExecutorResult.Failed );
          foreach( var item in chapter.MandatoryItems )
          {
            if( CanStartItem( item ) &&
               (item.Result == ExecutorResult.NotStarted || item.Result == ExecutorResult.Skipped || item.Result == ExecutorResult.NotSuccessful || item.Result == ExecutorResult.Aborted) 
               && !hasFailruesOrIrregularities )
            {
              item.IsNext = true;
            }
            else
            {
              item.IsNext = false;
            }
          }
        }
        else if( chapter.Name == Text.AsFoundTestMCWorkflowTitle || chapter.Name == Text.AsLeftTestsAfterAdjustments )
        {
          // The block is wider here: any non-certificate mandatory item whose result is not
          // Aborted, Skipped or NotSuccessful stops marking, and this includes NotStarted.
          // Example: startable Aborted and Skipped items both become next, but Aborted alongside a
          // NotStarted item leaves both unmarked.
          var hasFailruesOrIrregularities = chapter.MandatoryItems.Any( x => x.GetType() != typeof( CertificateWorkflowItem ) && x.Result != ExecutorResult.Aborted && x.Result != ExecutorResult.Skipped && x.Result != ExecutorResult.NotSuccessful );
          foreach( var item in chapter.MandatoryItems )
          {
            if( ( item.Result == ExecutorResult.Aborted || item.Result == ExecutorResult.Skipped || item.Result == ExecutorResult.NotSuccessful )
               && CanStartItem( item )
               && !hasFailruesOrIrregularities )
            {
              item.IsNext = true;
            }
            else
            {
              item.IsNext = false;
            }
          }
        }
        else if( chapter.Name == _cleaningAndInspectionWorkflow.Name && _cleaningAndInspectionWorkflow.CanFinish )
        {
          foreach( var item in chapter.Items )
          {
            item.IsNext = false;
          }
        }
        else
        {
          // Items are scanned from last to first, so the last startable item wins. isNextAssigned
          // is shared across chapters, so once any fallback chapter has marked an item, every item
          // in later fallback chapters is cleared.
          for( int index = chapter.Items.Count - 1; index >= 0; index-- )
          {
            if( !isNextAssigned && CanStartItem( chapter.Items[index] ) )
            {
              chapter.Items[index].IsNext = true;
              isNextAssigned = true;
            }
            else
            {
              chapter.Items[index].IsNext = false;
            }
          }
        }
      }
    }
    #endregion

    #region MethodsProtected
    /// <summary>
    /// Builds a fresh mandatory FinalStepsActivity item for the given chapter, configured like the
    /// one the constructor creates.
    /// </summary>
    protected override ActivityWorkflowItem GetFinalStepsActivity( Chapter finalSteps )
    {
      return new ActivityWorkflowItem(
        _activityFactory,
        typeof( FinalStepsActivity ),
        finalSteps )
      {
        IsMandatory = true
      };
    }
    #endregion

  }
}
