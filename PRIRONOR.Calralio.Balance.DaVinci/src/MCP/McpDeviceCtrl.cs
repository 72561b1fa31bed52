/*
 * Moves a device reached through the SICS client to one of thirteen fixed positions and reports
 * progress through McpDeviceCtrlState, whose every assignment raises McpDeviceStateChanged.
 * MoveToPos sets Running, sends a status command with the device id and a position string, then
 * sets Ready and records the position, or on any exception stores the message in DeviceMessage and
 * sets Error. The public cancellation token source must be assigned before MoveToPos is called.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP
{
    /// <summary>
    ///     McpDeviceCtrl
    /// </summary>
    public class McpDeviceCtrl : ObservableObject, ISharedExtension
    {
        /// <summary>
        /// Sent as the first command argument on every move.
        /// </summary>
        private const int McpDeviceId = 9;
        /// <summary>
        /// Last position index; overwritten with the requested index only after a move succeeds.
        /// </summary>
        private int _actValue;
        private readonly ISicsClient _sicsClient;
        public CancellationTokenSource McpDeviceCtrlCancellationTokenSource;
        private McpDeviceCtrlState _mcpDeviceCtrlState;

        public event EventHandler McpDeviceStateChanged;
        public McpDeviceCtrlState McpDeviceCtrlState
        {
            get => _mcpDeviceCtrlState;
            // Raises the change event on each assignment, even when the value is unchanged.
            set
            {
                _mcpDeviceCtrlState = value;
                McpDeviceCtrlStateChanged(this, EventArgs.Empty);
            }
        }

        public void McpDeviceCtrlStateChanged(object sender, EventArgs e)
        {
            McpDeviceStateChanged?.Invoke(sender, e);
        }


        public string DeviceMessage = "";

        #region Construction

        public McpDeviceCtrl(ISicsClient sicsClient)
        {
            if (sicsClient == null)
                throw new ArgumentNullException(nameof(sicsClient));
            _sicsClient = sicsClient;
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Maps an index from 0 to 12 to its position string, e.g. 1 gives "4.15"; an index outside
        /// that range, such as 13 or -1, throws inside the try and yields "0.00".
        /// </summary>
        private string GetMcpStringPosFromInt(int pos)
        {
            try
            {
                return new[] { "0.00", "4.15", "8.31", "12.46", "16.62", "20.77", "24.92", "29.08", "33.23", "37.38", "41.54", "45.69", "49.85" }[pos];
            }
            catch (Exception)
            {
                return "0.00";
            }
        }
        #endregion

        #region Interface methods

        /// <summary>
        ///     Moves to pos
        /// </summary>
        public async Task MoveToPos(int pos = 0, bool searchNextPos = false)
        {
            McpDeviceCtrlState = McpDeviceCtrlState.Running;
            if (searchNextPos)
            {
                if (_actValue++ > 11)
                {
                    pos = 0;
                }
                else
                {
                    pos = _actValue++;
                }
            }

            try
            {
                // The 30000 ms timeout bounds how long the move may take before the command fails
                // and the state becomes Error.
                SicsCommand comm = new StatusCommand(_sicsClient, "XM0041",
                    new[] { "I4", "XM0041" })
                {TimeoutMs = 30000 };
                // A null token source throws here inside the try, so the call ends in the Error
                // state.
                await comm.AddArgument(McpDeviceId).AddArgument(GetMcpStringPosFromInt(pos))
                    .ExecuteAsync(McpDeviceCtrlCancellationTokenSource.Token, true);

                McpDeviceCtrlState = McpDeviceCtrlState.Ready;
                _actValue = pos;
            }
            catch (Exception ex)
            {
                DeviceMessage = ex.Message;
                McpDeviceCtrlState = McpDeviceCtrlState.Error;
            }
        }
        #endregion
    }
}
