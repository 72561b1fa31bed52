/*
 * Configures the shared executor activity for conductivity adjustment. It supplies separate text
 * ids for the screen title and for records, and reports the executor test type. It names a
 * resistance service tool with the conductivity calibration kit text. On activation it sets the
 * method name, the conductivity adjust data format and an empty comment, then runs the base
 * activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.ConductivityAdjustment
{
  public abstract class ConductivityAdjustmentBaseActivity : ExecutorBaseActivity
  {
    public override string ActivityNameTextId
    {
      get
      {
        return "Activities:ConductivityTitle";
      }
    }

    public override string ActivityNameTextIdForRecords
    {
      get
      {
        return "Activities:ConductivityAdjustment";
      }
    }

    protected override SevenDirectTest TestType
    {
      get
      {
        return SevenDirectTest.ExecutorTest;
      }
    }

    public override string ToolText1
    {
      get
      {
        return AnaSevenText.ConductivityCalibrationKit;
      }
    }

    public override EServiceTool ServiceToolType1
    {
      get
      {
        return EServiceTool.eServiceTool_Resistance;
      }
    }

    public ConductivityAdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
      : base(core, deviceCommunication, recordService)
    {
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
      // The pH and temperature adjustments leave the tool file count as it is, but this one sets
      // it to zero.
      this.AmountOfToolFiles = 0;
      this.MethodName = "SpHSDAdjCond";
      this.ActualDataClassFormat = DataClassFormat.AdjustConductivityFormat;
      this.MethodComment = "";
      // The values above are set before the base call, so any use of them during base activation
      // sees the conductivity settings.
      await base.OnActivateAsync(cancellationToken);
    }
  }
}
