using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Basisklasse, die die Aufsplittung eines Balance-Models in ein Bridge- und Terminal-Model durchführt.
    /// </summary>
    public abstract class ModelDecomposerBase : IModularBalanceModelDecomposer
    {
        private readonly ICore _core;

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="ModelDecomposerBase"/>.
        /// </summary>
        /// <param name="core">Das Kernobjekt</param>
        public ModelDecomposerBase(ICore core)
        {
            _core = core;
            // Created with the device of every family: the texts of the "DaVinci:" keys of the device
            // class files, records and exclusions.
            LocalizationManager.RegisterResourceManager(DaVinciText.ResourceManager, "DaVinci");
        }

        /// <inheritdoc/>
        public abstract bool IsApprovedModel(string systemModel);

        ///<inheritdoc/>
        public abstract string GetBridgeModelByBalanceModel(string systemModel);

        ///<inheritdoc/>
        public abstract string GetTerminalModelByBalanceModel(string systemModel);

        /// <summary>
        /// Passt das Systemmodell aufgrund des Benutzers an.
        /// Dadurch kann ein spezielles Systemmodell verwendet werden, das es dem Benutzer ermöglicht, Highcap
        /// Module zu verwenden.
        /// </summary>
        /// <param name="systemModel">Das Systemmodell, das überprüft werden soll.</param>
        protected string PreTranslateSystemModel(string systemModel)
        {
            // Null and empty model codes are both rejected before any prefix or suffix test runs.
            if (string.IsNullOrEmpty(systemModel)) { throw new ArgumentNullException(); }
            // A code must be longer than three characters and start with "X", so "X12" is rejected
            // while "X123" passes.
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X")) { throw new ArgumentException("Unknown model " + systemModel); }
            // Only codes ending in "/A" can be changed; all others come back exactly as given.
            if (systemModel.EndsWith("/A"))
            {
                string techInitial = _core.Session.User.TechnicianId;
                // Technician IDs starting with "CN" or "CS" get the "C" variant, so "X123/A"
                // becomes "X123/AC".
                if (techInitial.StartsWith("CN") || techInitial.StartsWith("CS"))
                {
                    systemModel += "C";
                }
            }
            return systemModel;
        }
    }
}
