/*
 * Configures the executor activity for Pt1000 temperature adjustment. It supplies title and record
 * text ids, reports the executor test type, and names a temperature service tool with the meter
 * calibration kit text. On activation it sets the method name, the general adjust data format and
 * an empty comment, then runs the base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.TemperaturePt1000Adjustment
{
  public abstract class TemperaturePt1000AdjustmentBaseActivity : ExecutorBaseActivity
  {
    public override string ActivityNameTextId
    {
      get
      {
        return "Activities:TemperaturePt1000Title";
      }
    }

    public override string ActivityNameTextIdForRecords
    {
      get
      {
        return "Activities:TemperaturePt1000Adjustment";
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
    /// It shares the kit text and temperature tool type with the NTC adjustment. The text ids and
    /// the method name are what differ.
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

    public TemperaturePt1000AdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
      : base(core, deviceCommunication, recordService)
    {
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
      this.MethodName = "SpHSDAdjPT";
      this.ActualDataClassFormat = DataClassFormat.AdjustFormat;
      this.MethodComment = "";
      // The fields are assigned before the base call, so any use of them during base activation
      // sees the Pt1000 settings.
      await base.OnActivateAsync(cancellationToken);
    }
  }
}
