/*
 * Configures the executor activity for adjusting the pH meter's NTC 30 kΩ temperature input. It
 * supplies title and record text ids, reports the executor test type, and names a temperature
 * service tool with the meter calibration kit text. On activation it sets the method name, the
 * general adjust data format and an empty comment, then runs the base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhTempNtc30kOhmAdjustment
{
  public abstract class PhTempNtc30kOhmAdjustmentBaseActivity : ExecutorBaseActivity
  {
    public override string ActivityNameTextId
    {
      get
      {
        return "Activities:PhTempNtc30kΩTitle";
      }
    }

    public override string ActivityNameTextIdForRecords
    {
      get
      {
        return "Activities:PhTempNtc30kΩAdjustment";
      }
    }

    protected override SevenDirectTest TestType
    {
      get
      {
        return SevenDirectTest.ExecutorTest;
      }
    }

    /// <summary>
    /// The kit text and temperature tool type match the Pt1000 adjustment exactly. Only the text
    /// ids and the method name tell the two apart.
    /// </summary>
    public override string ToolText1
    {
      get
      {
        return AnaSevenText.MeterCalibrationKit;
      }
    }

    public override EServiceTool ServiceToolType1
    {
      get
      {
        return EServiceTool.eServiceTool_Temperature;
      }
    }

    public PhTempNtc30kOhmAdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
      : base(core, deviceCommunication, recordService)
    {
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
      this.MethodName = "SpHSDAdjNTC";
      this.ActualDataClassFormat = DataClassFormat.AdjustFormat;
      this.MethodComment = "";
      // The fields are assigned before the base call, so any use of them during base activation
      // sees the NTC settings.
      await base.OnActivateAsync(cancellationToken);
    }
  }
}
