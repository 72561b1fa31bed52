using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DependencyInjection
{
    /// <summary>
    /// The device container's types: those of the extension assemblies the device info lists, in
    /// its order, so that a later assembly's implementation replaces an earlier one's.
    /// </summary>
    public class DeviceTypeRegistry : ExtensionRegistry
    {
        public DeviceTypeRegistry(DeploymentInfo deploymentInfo, IDeviceInfo deviceInfo, IEnumerable<Type> auxiliaryTypes)
            : base(deploymentInfo)
        {
            var assemblies = deviceInfo.ExtensionInfos
                .Select(extension => LoadAssembly(extension.Type, deploymentInfo.DeviceClassPath, deploymentInfo.SharedPath, deploymentInfo.ConnectorPath))
                .ToList();
            RegisterTypes(assemblies, auxiliaryTypes);
        }
    }
}
