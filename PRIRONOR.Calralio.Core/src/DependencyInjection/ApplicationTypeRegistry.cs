using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PRIRONOR.Calralio.Core.DependencyInjection
{
    /// <summary>
    /// The core container's types: those of the program itself (its connect activity and views),
    /// of the connector assemblies (their configuration activities) and of the tool assemblies.
    /// </summary>
    public class ApplicationTypeRegistry : ExtensionRegistry
    {
        public ApplicationTypeRegistry(DeploymentInfo deploymentInfo, IEnumerable<Type> auxiliaryTypes)
            : base(deploymentInfo)
        {
            var assemblies = new List<Assembly>();
            Assembly program = Assembly.GetEntryAssembly();
            if (program != null)
            {
                assemblies.Add(program);
            }

            assemblies.AddRange(LoadAssemblies(deploymentInfo.ConnectorPath));
            assemblies.AddRange(LoadAssemblies(deploymentInfo.ToolsPath));
            RegisterTypes(assemblies, auxiliaryTypes.ToArray());
        }
    }
}
