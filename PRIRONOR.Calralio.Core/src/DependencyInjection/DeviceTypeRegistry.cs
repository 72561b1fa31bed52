using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.DeviceInfo;
using StructureMap;
using StructureMap.Pipeline;

namespace PRIRONOR.Calralio.Core.DependencyInjection
{
    /// <summary>
    /// The device container's types: those of the extension assemblies the device info lists, in
    /// its order, so that a later assembly's implementation replaces an earlier one's. The services the
    /// core container was handed (the core, the record service, the DSM clients, ...) stay the core's.
    /// </summary>
    public class DeviceTypeRegistry : ExtensionRegistry
    {
        public DeviceTypeRegistry(DeploymentInfo deploymentInfo, IDeviceInfo deviceInfo, IEnumerable<Type> auxiliaryTypes, IContainer coreContainer)
            : base(deploymentInfo)
        {
            var assemblies = deviceInfo.ExtensionInfos
                .Select(extension => LoadAssembly(extension.Type, deploymentInfo.DeviceClassPath, deploymentInfo.SharedPath, deploymentInfo.ConnectorPath))
                .ToList();
            var providedTypes = new HashSet<Type>(coreContainer.Model.PluginTypes.Where(p => p.Default?.Instance is ObjectInstance).Select(p => p.PluginType));
            RegisterTypes(assemblies, auxiliaryTypes, providedTypes);
        }
    }
}
