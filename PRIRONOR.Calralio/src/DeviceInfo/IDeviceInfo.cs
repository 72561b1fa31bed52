/*
 * Models device families for lookup. A store lists device infos and finds one by name. Each info
 * carries its supported models, a default item, grouped and ungrouped items, tools, extensions and
 * connectors. Items and tools are named by type and display name, and device infos and connector
 * infos both give out string parameters by name.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.DeviceInfo
{
    /// <summary>
    /// Describes a supported device family with its items, tools, extensions and connectors.
    /// </summary>
    public interface IDeviceInfo
    {
        string Name { get; }

        IEnumerable<IDeviceModel> SupportedModels { get; }

        IItem DefaultItem { get; }

        IEnumerable<IGroup> Groups { get; }

        IEnumerable<IItem> UnGroupedItems { get; }

        IEnumerable<IToolInfo> ToolInfos { get; }

        IReadOnlyCollection<IExtensionInfo> ExtensionInfos { get; }

        IReadOnlyCollection<IConnectorInfo> ConnectorInfos { get; }

        string ReadParameter(string name);

        /// <summary>
        /// Follows the .NET Try pattern: the return value tells whether the parameter was read, and
        /// its text comes out through value, so callers can test for a parameter instead of calling
        /// ReadParameter.
        /// </summary>
        bool TryReadParameter(string name, out string value);
    }

    /// <summary>
    /// Gives access to all known device infos.
    /// </summary>
    public interface IDeviceInfoStore
    {
        IEnumerable<IDeviceInfo> DeviceInfos { get; }

        IDeviceInfo FindByName(string name);
    }

    public interface IDeviceModel
    {
        string Name { get; }
    }

    public interface IExtensionInfo
    {
        string Type { get; }
    }

    public interface IConnectorInfo
    {
        string Type { get; }

        string GetParameter(string name);

        bool HasParameter(string name);
    }

    public interface IGroup
    {
        string DisplayName { get; }

        IEnumerable<IItem> Items { get; }
    }

    public interface IItem
    {
        string Class { get; }

        string Type { get; }

        string DisplayName { get; }

        IEnumerable<string> Skills { get; }
    }

    public interface IToolInfo
    {
        string Type { get; }

        string DisplayName { get; }
    }
}
