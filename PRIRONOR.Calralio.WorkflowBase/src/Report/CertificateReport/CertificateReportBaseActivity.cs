/*
 * Report activity that, before the certificate is shown, checks the connection, whether the DSM
 * service knows the device, and whether the technician holds the certificate right.
 * OnInitializeAsync runs these checks in order and sets DeviceNotInDsm and HasNoUserRights. Both
 * raise PropertyChanged so bound views update, and the base initialization runs only after both
 * are set. Derived classes supply the serial number lookup and the XPath of the rights node.
 * Suspension, checksum and upcoming-chapter state are read straight from the report workflow.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Workflow;


namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public abstract class CertificateReportBaseActivity : WorkflowExecutableActivity
    {
        #region Attributes
        private readonly ReportBaseExecutable _workflow;
        private readonly ICore _core;
        private readonly IDsmService _dsmService;
        private readonly IArmService _armService;
        #endregion

        #region Public Properties

        /// <summary>
        /// Information about chapters that have been finished with result NotPerformed
        /// </summary>
        public ObservableCollection<string> UpcomingChapters
        {
            get { return _workflow.UpcomingChapters; }
        }

        /// <summary>
        /// Indicates whether the user must not change the certificate result.
        /// </summary>
        public bool IsSuspended
        {
            get { return _workflow.IsSuspended; }
        }

        /// <summary>
        /// Indicates whether there was a checksum error and a failed test
        /// </summary>
        public bool HasChecksumError
        {
            get { return _workflow.HasChecksumError; }
        }

        /// <summary>
        /// The view model turns a true value into an informational instruction.
        /// </summary>
        private bool _deviceNotInDsm;

        public bool DeviceNotInDsm
        {
            get => _deviceNotInDsm;
            private set
            {
                // Raising only on an actual change keeps listeners from reacting to repeated
                // writes of the same value.
                if (value == _deviceNotInDsm)
                {
                    return;
                }

                _deviceNotInDsm = value;
                RaisePropertyChanged(nameof(DeviceNotInDsm));
            }
        }

        /// <summary>
        /// Indicates whether the technican have all rights needed to print and save a calibration certificate.
        /// </summary>
        public bool HasNoUserRights
        {
            get => _hasNoUserRights;
            private set
            {
                if (value == _hasNoUserRights)
                {
                    return;
                }

                _hasNoUserRights = value;
                RaisePropertyChanged(nameof(HasNoUserRights));
            }
        }
        private bool _hasNoUserRights;

        /// <summary>
        /// XPath expression evaluated against the rights-management XML; a missing node counts as
        /// lacking rights.
        /// </summary>
        protected abstract string UserRightsNode { get; }

        #endregion

        #region Constructor

        public CertificateReportBaseActivity(ReportBaseExecutable workflow, ICore core, IDsmService dsmService, IArmService armService) : base(workflow)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (dsmService == null)
            {
                throw new ArgumentNullException(nameof(dsmService));
            }
            if (workflow == null)
            {
                throw new ArgumentNullException(nameof(workflow));
            }
            if (armService == null)
            {
                throw new ArgumentNullException(nameof(armService));
            }
            _core = core;
            _dsmService = dsmService;
            _workflow = workflow;
            _armService = armService;
        }

        #endregion

        #region Override methods

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Stops before any service call when the core is not connected.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            var serialNumber = await GetDeviceSerialNumberAsync(cancellationToken);

            try
            {
                // If the DSM doesn't contain a device with the given serial number an empty enumerable is returned
                var devices = await _dsmService.GetDsmDevices(serialNumber);
                // A null result leaves the flag unchanged; only an empty array marks the device as
                // unknown.
                if (devices != null && devices.Length == 0)
                {
                    DeviceNotInDsm = true;
                }
            }
            catch (Exception)
            {
                // Any lookup failure is treated as the device being absent, so initialization
                // continues.
                DeviceNotInDsm = true;
            }

            // This request is outside the try block, so its exceptions, and XML parse errors from
            // LoadXml, reach the caller.
            var rightsManagementData = await _armService.GetRightsManagementDataAsync(_core.Session.User.TechnicianId, ServiceTools.AdvancedCalibration);
            var node = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the XML are not fetched.
            node.XmlResolver = null;
            node.LoadXml(rightsManagementData);

            var certificateRightsNode = node.SelectSingleNode(UserRightsNode);
            // Example: node text "True" grants rights, while text "False" or no node at all sets
            // HasNoUserRights. The string comparison is case-sensitive.
            HasNoUserRights = certificateRightsNode == null || certificateRightsNode.InnerText == "False";
            await base.OnInitializeAsync(cancellationToken);
        }

        protected abstract Task<string> GetDeviceSerialNumberAsync(CancellationToken cancellationToken);

        #endregion
    }
}
