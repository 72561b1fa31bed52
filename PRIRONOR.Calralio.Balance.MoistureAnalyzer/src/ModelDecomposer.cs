using System;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    /// <summary>
    /// The model of a moisture analyzer and of its modules: the weighing and drying unit (the bridge) and the terminal
    /// carry the analyzer's model name without its approval mark, so their type data is found under that name (no
    /// model, no module model).
    /// </summary>
    public class ModelDecomposer : IModularBalanceModelDecomposer, ISharedExtension
    {
        private static readonly string[] ApprovalMarks = { "/AC", "/A", "/M" };

        /// <summary>
        /// A model counts as approved if it ends in /A, /M or /AC. Null or empty input throws.
        /// </summary>
        public bool IsApprovedModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException(nameof(systemModel));
            }

            return Array.Exists(ApprovalMarks, systemModel.EndsWith);
        }

        public string GetBridgeModelByBalanceModel(string systemModel)
        {
            return WithoutApprovalMark(systemModel);
        }

        public string GetTerminalModelByBalanceModel(string systemModel)
        {
            return WithoutApprovalMark(systemModel);
        }

        private string WithoutApprovalMark(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel) || !IsApprovedModel(systemModel))
            {
                return systemModel;
            }

            return systemModel.Substring(0, systemModel.LastIndexOf('/'));
        }
    }
}
