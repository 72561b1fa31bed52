using System.Linq;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Core.DependencyInjection
{
    /// <summary>
    /// Every connector of the connector assemblies, as one of all IConnector instances.
    /// </summary>
    public class ConnectorTypeRegistry : ExtensionRegistry
    {
        public ConnectorTypeRegistry(DeploymentInfo deploymentInfo)
            : base(deploymentInfo)
        {
            foreach (var type in ConcreteTypes(LoadAssemblies(deploymentInfo.ConnectorPath)).Where(typeof(IConnector).IsAssignableFrom))
            {
                For(typeof(IConnector)).Add(type);
            }
        }
    }
}
