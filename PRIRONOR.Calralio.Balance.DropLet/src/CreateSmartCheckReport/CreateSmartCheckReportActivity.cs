/*
 * Creates the report record only when the logged-in technician holds the required right.
 * Initialization requires an active session and fetches the technician's rights XML for the
 * balance tool from the ARM service. It then checks one node in that XML: a missing node or the
 * text False sets State to Error and skips base initialization.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.CreateSmartCheckReport
{
    public class CreateSmartCheckReportActivity : CreateRecordBaseActivity
    {
        private readonly ICore _core;
        private readonly IArmService _armService;

        #region Protected Methods

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Without an active session there is no technician to look up, so initialization stops
            // with ConnectionRequiredException.
            if (_core.CoreState != CoreState.SessionActive)
            {
                throw new ConnectionRequiredException();
            }

            string rightsManagementXml =
                await
                    _armService.GetRightsManagementDataAsync(_core.Session.User.TechnicianId,
                        ServiceTools.BalanceTool);

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(rightsManagementXml);
            XmlNode node = xmlDoc.SelectSingleNode("DRM/ApplicationSettings/Application/View1/ServiceDocument87");
            // The comparison is exact, so any text other than False, including a differently cased
            // value, lets initialization continue.
            if (node == null || node.InnerText == "False")
            {
                State = CreateRecordState.Error;
                return;
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        #endregion

        #region Construction

        public CreateSmartCheckReportActivity(ICore core, IArmService armService,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(customerReportFileHandler)
        {
            // Both dependencies are checked at construction, so a null one fails here and not
            // later in OnInitializeAsync.
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            if (armService == null)
            {
                throw new ArgumentNullException("armService");
            }

            _core = core;
            _armService = armService;
        }

        #endregion
    }
}
