namespace PRIRONOR.Calralio.History
{
    /// <summary>
    /// Represents a device history provider component.
    /// </summary>
    public interface IDeviceHistoryProvider : IHistoryProvider
    {
        /// <summary>
        /// Determines whether the provided item has associated device details.
        /// </summary>
        bool HasDetails(DeviceHistoryItem item);

        /// <summary>
        /// Asynchronously downloads details for the provided device history item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        System.Threading.Tasks.Task DownloadDetails(DeviceHistoryItem item);
    }
}
