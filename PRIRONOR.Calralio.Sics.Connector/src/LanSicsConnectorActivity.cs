/*
 * Activity entry for connecting over LAN, named with the connector's localized text.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Sics.Connector.Properties;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class LanSicsConnectorActivity : BaseActivity
    {
        public override string Name => SicsConnectorText.ConnectOverLan;
    }
}
