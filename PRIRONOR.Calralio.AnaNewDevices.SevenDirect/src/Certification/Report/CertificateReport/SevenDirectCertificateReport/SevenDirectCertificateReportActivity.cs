/*
 * Drives the certificate report step for this device on top of the shared report activity.
 * Initialization runs the base setup and records when the data-service endpoint is unreachable,
 * instead of failing. It then matches the device serial number against the instrument's modules,
 * and that module's software version decides whether the service-date feature is available. The
 * public unreachable flag blocks finishing and lets the view model show an error.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.Report;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport
{
  public class SevenDirectCertificateReportActivity : AnaNewDevicesCertificateReportBaseActivity
  {
    public bool IsDsmNotRunning;

    private readonly IDeviceCommunication _deviceCommunication;

    protected override string UserRightsNode
    {
      get
      {
        return "DRM/ApplicationSettings/Application/View1/ServiceDocument101"; 
      }
    }

    protected override string SerialNumberPropertyAddress => "Setup.Device.Serialnumber";

    private bool _hasServiceDateActivity;
    public bool HasServiceDateActivity
    {
      get { return _hasServiceDateActivity; }
      private set
      {
        // Notifies only on a real change, so a repeated initialization with the same result raises
        // no event.
        if (value != _hasServiceDateActivity)
        {
          _hasServiceDateActivity = value;
          RaisePropertyChanged();
        }
      }
    }

    public SevenDirectCertificateReportActivity(SevenDirectCertificateReportExecutable workflow, ICore core, IDsmService dsmService, IArmService armService, IDeviceCommunication deviceCommunication) : base(workflow, core, dsmService, armService, deviceCommunication)
    {
      _deviceCommunication = deviceCommunication;
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {

      try
      {
        await base.OnInitializeAsync(cancellationToken);
        IsDsmNotRunning = false;
      }
      catch (EndpointNotFoundException)
      {
        // Catching the error lets initialization go on to the version check, but any base setup
        // after the throwing point is skipped.
        IsDsmNotRunning = true;        
      }

      var serialNumber = await GetDeviceSerialNumberAsync(CancellationTokenSource.Token);
      var instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(CancellationTokenSource.Token);
      // First throws InvalidOperationException if no module reports the device's serial number.
      var sevenSoftwareVersion = instrumentInfo.ModuleInfos.First(x => x.SerialNumber == serialNumber).SoftwareVersion;
      var neededSevenSoftwareVersion = new Version("1.0.2");
      var actualDeviceModuleSoftwareVersion = new Version(sevenSoftwareVersion);

      // Version compares component by component as numbers, so a module on 1.0.10 counts as at
      // least 1.0.2 and enables the feature, while 1.0.1 does not.
      HasServiceDateActivity = actualDeviceModuleSoftwareVersion.CompareTo(neededSevenSoftwareVersion) >= 0;
    }

    public override bool CanFinish
    {
      get
      {
        return !IsDsmNotRunning && base.CanFinish;
      }
    }
  }
}
