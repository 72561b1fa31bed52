/*
 * Configures the executor activity for pH mV input adjustment. It gives title and record text ids
 * and reports the executor test type. On activation it sets the method name, the general adjust
 * data format and an empty comment before running the base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhMvInputAdjustment
{
  /// <summary>
  /// Unlike the other three adjustments, it overrides neither the tool text nor the service tool
  /// type, so both are inherited.
  /// </summary>
  public abstract class PhMvInputAdjustmentBaseActivity : ExecutorBaseActivity
  {
    public override string ActivityNameTextId
    {
      get
      {
        return "Activities:PhMvInputTitle";
      }
    }

    public override string ActivityNameTextIdForRecords
    {
      get
      {
        return "Activities:PhMvInputAdjustment";
      }
    }

    protected override SevenDirectTest TestType
    {
      get
      {
        return SevenDirectTest.ExecutorTest;
      }
    }

    public PhMvInputAdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
      : base(core, deviceCommunication, recordService)
    {
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
      this.MethodName = "SpHSDAdjmV";
      this.ActualDataClassFormat = DataClassFormat.AdjustFormat;
      this.MethodComment = "";
      await base.OnActivateAsync(cancellationToken);
    }
  }
}
